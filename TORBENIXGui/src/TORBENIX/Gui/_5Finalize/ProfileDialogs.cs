using System.Collections.Generic;
using System.Windows;
using TORBENIX.Function;
using TORBENIX.GuiBasics;

namespace TORBENIX.Gui._5Finalize
{
    /// <summary>
    /// Asks the name of a new recode profile and adds it to the program's profiles.
    /// </summary>
    public class ProfileSettingsWnd
    {
        public bool? DialogResult { get; private set; }

        public List<RecodeProfileSetting> Profiles { get; } = new List<RecodeProfileSetting>();

        public void ShowProfileDialog(string title)
        {
            string name = Dialog.AskText("Recode profile", "Name of the new profile:", title).Trim();
            DialogResult = name.Length > 0 && !SettingsManagerRecode.RecodeSettingsDict.ContainsKey(name);
            if (DialogResult == true)
                Profiles.Add(SettingsManagerRecode.AddProfile(name));
        }
    }

    /// <summary>
    /// Asks whether to remove a recode profile.
    /// </summary>
    public class RemoveProfileWnd
    {
        public bool? DialogResult { get; private set; }

        public void RemoveProfile(string name)
        {
            DialogResult = Dialog.ShowDialog("Recode profile", "Remove the profile " + name + "?", Dialog.Icon.QUESTION, Dialog.ButtonType.YesNo) == Dialog.Button.YES;
        }
    }

    /// <summary>
    /// Asks whether to go on with an action, under the action's title; Result is the answer.
    /// </summary>
    public class ProcessInteractiveWnd
    {
        private readonly string title, text, button;

        public ProcessInteractiveWnd(string title, string text, string button)
        {
            this.title = title;
            this.text = text;
            this.button = button;
        }

        public Window Owner { get; set; }

        public bool Result { get; private set; }

        public void ShowDialog()
        {
            Result = Dialog.ShowDialog(title, text + "\n\n" + button + "?", Dialog.Icon.QUESTION, Dialog.ButtonType.YesNo) == Dialog.Button.YES;
        }
    }
}
