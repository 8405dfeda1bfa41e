namespace TORBENIX.Gui
{
    /// <summary>
    /// Why the main window refreshes its project box.
    /// </summary>
    public enum CreateDecision
    {
        UCPROJECTS_VISIBILITY_COLLAPSED,
        PROJECT_STATUS_IS_NULL
    }
}
