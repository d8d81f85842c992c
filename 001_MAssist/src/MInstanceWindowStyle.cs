namespace MAssist
{
    /// <summary>
    /// Which members an inspector window lists: public ones, non-public ones, and whether only the
    /// members the type itself declares (not inherited ones).
    /// </summary>
    public class MInstanceWindowStyle
    {
        public bool visiblePublic = true;

        public bool visiblePrivate;

        public bool visibleDeclareOnly;

        public void Copy(MInstanceWindowStyle target)
        {
            target.visiblePublic = visiblePublic;
            target.visiblePrivate = visiblePrivate;
            target.visibleDeclareOnly = visibleDeclareOnly;
        }
    }
}
