/*
 * Shows the current background jobs as "key: value" lines, or "OK" when there are none. A handler
 * subscribed to JobEvents rebuilds the list on every event, and Dispose removes it again.
 */
using System;
using TORBENIX.Function.Properties;
using TORBENIX.GuiBasics;
using TORBENIX.TS.Authoring.Database;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TORBENIX.AppLogic;


namespace TORBENIX.Function
{
	public partial class JobOverviewForm : Form
	{
		private Timer _timer;
		private IContainer components;
		private ListBox listBox1;
		public static JobOverviewForm last_window;
		/// <summary>
		/// Kept in a field so Dispose can remove the same delegate instance; a new lambda there
		/// would not match the subscription.
		/// </summary>
		private JobEventListener.ReportFunction evt;
		
		public static void ShowWindow()
		{
			// Each call creates a new window and overwrites last_window, while earlier windows
			// stay open and subscribed.
			last_window = new JobOverviewForm();
			last_window.Show();
		}

        public JobOverviewForm()
        {
            this.InitializeComponent();
            // Shown until the first event arrives.
            this.listBox1.Items.Add("OK");

            // Runs on every JobEvents event, whatever its argument, and rebuilds the list from
            // ActiveJobs. Always returns null.
            evt = new JobEventListener.ReportFunction((arg) =>
            {
                // The lock is taken on the window's thread while it fills the list, so ActiveJobs
                // cannot change meanwhile, and no thread holds it while it waits for that thread.
                listBox1.Invoke(new MethodInvoker(() =>
                {
                    lock (BackgroundJobs.ActiveJobs)
                    {
                        listBox1.Items.Clear();
                        if (BackgroundJobs.ActiveJobs.Count == 0)
                        {
                            this.listBox1.Items.Add("OK");
                        }
                        else
                        {
                            foreach (var kvp in BackgroundJobs.ActiveJobs)
                            {
                                // The key, a colon and the value are concatenated, e.g. key 3 with
                                // value Running gives "3: Running".
                                this.listBox1.Items.Add(kvp.Key + ": " + kvp.Value);
                            }
                        }
                    }
                }));

                return null;
            });
            JobEvents.Event += evt;
        }

		private void _timer_Tick(object sender, EventArgs e)
		{
		}

		protected override void Dispose(bool disposing)
		{
			WindowPositionKeeper.SavePosition(this);
			// Removing the handler here stops later events from invoking on a disposed list box.
			JobEvents.Event -= evt;
            
			if (disposing && (this.components != null))
			{
			this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.Text = "Binary Actions Overview";
            this.SuspendLayout();
            
            // listBox1
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(13, 32);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(220, 169);
            this.listBox1.TabIndex = 0;
            
            // JobOverviewForm
            this.ClientSize = new System.Drawing.Size(245, 213);
            this.Controls.Add(this.listBox1);
            
            this.Name = "JobOverviewForm";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
	}

}
