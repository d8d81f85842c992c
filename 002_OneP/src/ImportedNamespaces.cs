// Namespaces some files import without using any of their members.
namespace Solrofen.Common { }
namespace MyUtility { }
namespace ExcelData { }
