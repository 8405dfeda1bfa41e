using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TORBENIX.Gui._2Recordings;
using TORBENIX.GuiBasics;

namespace TORBENIX.AppLogic
{
    public enum OperationState { IsNotOperating, IsOperating }

    public enum VideoContent { Nopreview, Preview }

    public static class AppSettings
    {
        /// <summary>
        /// The length of a chapter set by hand, centred on the player's position.
        /// </summary>
        public static int ChapterSeekDurationSec = 10;
    }

    /// <summary>
    /// The state of the frst mode's check of the conversion, as its view shows it.
    /// </summary>
    public static class Check
    {
        public static string IsConvertedBool;
        public static string IsConverted;
        public static string Warnings;
        public static string HasErrorIcons;
    }

    public static class AlTexts
    {
        public const string Uncheck = "";
        public const string No = "No";
    }

    /// <summary>
    /// The parts of the program's views that the definitions list reaches: the recordings step's
    /// (Main and Gui name the same ones) and the preview. The definitions list is the recordings
    /// step's own; the cut script, the conversion and check views, the categories and the player's
    /// buttons belong to the larger program, and are kept here as the state their callers set.
    /// </summary>
    public static class Current
    {
        public static readonly MainParts Main = new MainParts();
        public static readonly RecordingDefinition OpenRecDef = new RecordingDefinition();

        public static MainParts Gui
        {
            get { return Main; }
        }

        public static RecordingDefinition Init
        {
            get { return OpenRecDef; }
        }

        public class MainParts
        {
            public readonly RecordingsParts Recordings = new RecordingsParts();
            public Preview VideoPreviewer;
            public readonly CategoriesParts CategoriesManagement = new CategoriesParts();

            /// <summary>
            /// Shows the preview of the recording's cuts in the preview player.
            /// </summary>
            public void SwitchToVideoPreview(AreaWorkingOn area)
            {
                VideoPreviewer.ShowCutPreview();
            }

            public void PauseVideo()
            {
                VideoPreviewer.MediaPlayer.Pause();
            }

            public void Tb_AfterOperationCommandRefresh() { }
        }

        public class RecordingsParts
        {
            public DefinitionsList List;
            public readonly CutsParts Cuts = new CutsParts();
            public readonly ConvertParts Convert = new ConvertParts();
            public readonly CheckParts Check = new CheckParts();
            public readonly PlayerParts Player = new PlayerParts();
        }

        public class CutsParts
        {
            public readonly Button BtnCut = new Button();
            public readonly UIElement Script = new TextBlock();
            public readonly UIElement TabControlLeft = new TabControl();
            public bool ShowScript;
            public UIElement Code;

            public void CodeGen()
            {
                Code = new TextBox();
            }
        }

        public class ConvertParts
        {
            public Visibility ConvertImageVisibilityWithRefresh;

            public void DummyConvert() { }
        }

        public class CheckParts
        {
            public Visibility CheckImageVisibility;
        }

        public class PlayerParts
        {
            public readonly ToggleButton BtnPlayAreaMin = new ToggleButton();
        }

        public class CategoriesParts
        {
            public readonly ListBox Categories = new ListBox();
        }

        public class RecordingDefinition
        {
            public OperationState OperationState;

            public void RequestRefreshBorderInfos() { }
        }
    }

    public static class GuiExtensions
    {
        /// <summary>
        /// Checks the button when the condition holds.
        /// </summary>
        public static void MarkIfTrue(this RadioButton button, bool condition = true)
        {
            if (condition)
                button.IsChecked = true;
        }

        /// <summary>
        /// The first element of the type below the element, depth first; null when there is none.
        /// </summary>
        public static T GetFirstVisualChild<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(element, i);
                T found = child as T ?? child.GetFirstVisualChild<T>();
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Runs the action on the control; an exception it throws is shown, not passed on.
        /// </summary>
        public static void ExceptionViewer(this UserControl control, Action<UserControl> action)
        {
            try
            {
                action(control);
            }
            catch (Exception ex)
            {
                Dialog.ShowDialog(ex.GetType().Name, ex.Message, Dialog.Icon.WARNING, Dialog.ButtonType.OK);
            }
        }
    }
}
