/*
 * Declares two no-argument callbacks, one for popup clicks and one for cancel clicks.
 */
using IgaworksUnityPluginAOS;using System;using System;

namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager
{
	interface IgawLiveOpsPopupUnityEventListener
	{
		void onPopupClick();
		void onCancelPopupBtnClick();
	}
}
