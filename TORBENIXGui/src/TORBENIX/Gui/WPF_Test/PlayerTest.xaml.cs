/*
 * Test window that plays one media file through a WPFMediaKit DirectShow player. The player is set
 * to manual start and a deinterlace mode in the constructor. Playback starts only when StartPlayer
 * runs, after it moves the position.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WPFMediaKit.DirectShow.MediaPlayers;
using DirectShowLib;
using WPFMediaKit.DirectShow.Controls;

namespace TORBENIX.Gui.WPF_Test
{
    /// <summary>
    /// Interaktionslogik für PlayerTest.xaml
    /// </summary>
    public partial class PlayerTest : Window
    {
        public PlayerTest()
        {
            InitializeComponent();
            // Manual means the player does not start when loaded; StartPlayer has to call Play.
            MainMediaPlayer.LoadedBehavior = MediaState.Manual;
            MainMediaPlayer.DShowNET.SetDeinterlaceMode(DeinterlaceMode.AdaptiveVertIVTC);
            // Writes the deinterlace mode the player reports to the debug output, so the mode set
            // above can be checked.
            Debug.WriteLine("..." + MainMediaPlayer.DShowNET.DeinterlaceModeInfo());
        }

        public PlayerTest(string file) : this()
        {
            // A relative path is resolved against the current working directory before it becomes
            // the URI.
            MainMediaPlayer.Source = new Uri(System.IO.Path.GetFullPath(file));
        }



        private void StartPlayer(object sender, RoutedEventArgs e)
        {
            // The position is set to one day before playback starts.
            MainMediaPlayer.Position = TimeSpan.FromDays(1);
            MainMediaPlayer.Play();
        }
    }
}
