using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace HydraCrossPlatform.PopupControl
{
    /// <summary>
    /// Platform contract for a menu shown at a view: each entry's text and the action it runs.
    /// </summary>
    public interface INativePopup
    {
        void DisplayNativePopup(View viewRoot, Dictionary<string, Action> menus);
    }
}
