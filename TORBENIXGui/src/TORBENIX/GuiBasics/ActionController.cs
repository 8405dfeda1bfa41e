namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// What the GUI is doing now, and what it did before (to go back to).
    /// </summary>
    public static class ActionController
    {
        public enum ActionType
        {
            Idle,
            EnteringProject
        }

        public static ActionType actionType = ActionType.Idle;

        public static ActionType savActionType = ActionType.Idle;
    }
}
