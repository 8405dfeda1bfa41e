using System;

namespace TORBENIX.AppLogic
{
    /// <summary>
    /// The program's events, which its views of the larger program (a cut list tooltip, ...)
    /// listen to.
    /// </summary>
    public static class Actions
    {
        public enum eAction { HideCutlistTooltip }

        public static event Action<eAction, object> Fired;

        public static void FireEvent(eAction action, object item)
        {
            if (Fired != null)
                Fired(action, item);
        }
    }

    /// <summary>
    /// The undo of the larger program: whether the project changed since it was last saved.
    /// </summary>
    public static class UndoController
    {
        public static bool Dirty;
    }
}
