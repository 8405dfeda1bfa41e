/*
 * Shows a small window that lists one line for each "NEW-EVENT" raised through JobEvents. The
 * event handler only queues lines under a shared lock. A one-second WinForms timer, which ticks on
 * the window's thread, moves them into the list box, so only that thread touches the list.
 */
using System;
using System.Collections.Generic;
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
	public partial class JobEventsForm : Form
	{
		private List<string> _newEntry;
		/// <summary>
		/// Static and created in the static constructor, so every window shares it.
		/// </summary>
		private static Object _lock;
		private Timer _timer;
		private IContainer components;
		private ListBox listBox1;
		private Label label1;
		public static JobEventsForm last_window;
		
		public static void ShowWindow()
		{
			// Each call creates a new window and replaces last_window, whether or not the earlier
			// window is still open.
			last_window = new JobEventsForm();
			last_window.Show();
		}

        public JobEventsForm()
        {
            this._newEntry = new List<string>();
            this.InitializeComponent();
            this.listBox1.Items.Clear();
            
            this._timer = new Timer();
            this._timer.Tick += this._timer_Tick;
            this._timer.Interval = 1000;
            this._timer.Enabled = true;

            WindowPositionKeeper.SetAndRestorePosition(this);
            JobEvents.Event += this.newEvent;
        }

		private void _timer_Tick(object sender, EventArgs e)
		{
            lock (_lock)
            {
                this.listBox1.Items.AddRange(this._newEntry.ToArray());
                this._newEntry.Clear();
            }
		}

		private string newEvent(string arg)
		{
			if (arg == "NEW-EVENT")
                lock (_lock)
                    this._newEntry.Add("new incoming message");
            return null;
            
        }
		
		protected override void Dispose(bool disposing)
		{
			// Unsubscribes here so JobEvents no longer calls into a disposed window.
			WindowPositionKeeper.SavePosition(this);
			JobEvents.Event -= this.newEvent;

			this._timer.Enabled = false;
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
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // listBox1
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(13, 32);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(180, 16);
            this.listBox1.TabIndex = 0;
            // label1
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Incoming messages:";
            // JobEventsForm
            this.ClientSize = new System.Drawing.Size(205, 62);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.listBox1);
            this.Name = "JobEventsForm";
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		
		static JobEventsForm()
		{
			_lock = new Object();
		}
}
}
