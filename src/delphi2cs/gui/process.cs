/*
 * A progress form for a Delphi-to-C# conversion, made up of a message header, a status title, a
 * progress bar, a hidden output list and Report and Cancel buttons. The public controls are there
 * for other code to update. Apply routes such updates onto the form's own thread. Cancel asks the
 * owning GUI to stop unless the button already reads "Done", then disposes the form. Report opens
 * the generated HTML report in iexplore.
 */
using System.Drawing;
using System.Windows.Forms;

using System;
 
namespace delphi2cs.gui
{
	/// <summary>
	/// Progress window shown while a project is being converted.
	/// </summary>
	public class process : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.ProgressBar procBar;
		public System.Windows.Forms.ListBox outlist;
		public System.Windows.Forms.Button bnClose;
		public System.Windows.Forms.Button bnView;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip1;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label statusLabel;
		public System.Windows.Forms.Label Title;
		private System.Windows.Forms.Label lbTop;
		private System.Windows.Forms.Label barLine;
		
		/// <summary>
		/// The owning window, used by CloseClick to stop the conversion and by ClickFile to find
		/// the output directory.
		/// </summary>
		GUI parent = null;

		public process(GUI form)
		{
			InitializeComponent();
			string msg = " Please wait ... \r\n";
			msg+= "     System is converting your Delphi project to C#.";
			this.lbTop.Text = msg;
			parent = form;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.outlist = new System.Windows.Forms.ListBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.bnView = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.bnClose = new System.Windows.Forms.Button();
			this.procBar = new System.Windows.Forms.ProgressBar();
			this.panel1 = new System.Windows.Forms.Panel();
			this.Title = new System.Windows.Forms.Label();
			this.statusLabel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.barLine = new System.Windows.Forms.Label();
			this.lbTop = new System.Windows.Forms.Label();
			this.panel2.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// outlist
			// 
			this.outlist.BackColor = System.Drawing.SystemColors.Info;
			this.outlist.Dock = System.Windows.Forms.DockStyle.Fill;
			this.outlist.ForeColor = System.Drawing.Color.Blue;
			this.outlist.ItemHeight = 16;
			this.outlist.Location = new System.Drawing.Point(0, 88);
			this.outlist.Name = "outlist";
			this.outlist.Size = new System.Drawing.Size(554, 228);
			this.outlist.TabIndex = 4;
			this.outlist.Visible = false;
			// 
			// panel2
			// 
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.bnView,
																				 this.label2,
																				 this.bnClose});
			this.panel2.Cursor = System.Windows.Forms.Cursors.Default;
			this.panel2.DockPadding.Bottom = 5;
			this.panel2.DockPadding.Left = 5;
			this.panel2.DockPadding.Right = 15;
			this.panel2.DockPadding.Top = 5;
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(0, 320);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(554, 40);
			this.panel2.TabIndex = 3;
			// 
			// bnView
			// 
			this.bnView.Dock = System.Windows.Forms.DockStyle.Right;
			this.bnView.Enabled = false;
			this.bnView.Location = new System.Drawing.Point(369, 5);
			this.bnView.Name = "bnView";
			this.bnView.Size = new System.Drawing.Size(80, 30);
			this.bnView.TabIndex = 2;
			this.bnView.Text = "Report";
			this.toolTip1.SetToolTip(this.bnView, "View the error message");
			this.bnView.Click += new System.EventHandler(this.ClickFile);
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Right;
			this.label2.Location = new System.Drawing.Point(449, 5);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(10, 30);
			this.label2.TabIndex = 1;
			// 
			// bnClose
			// 
			this.bnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.bnClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.bnClose.Location = new System.Drawing.Point(459, 5);
			this.bnClose.Name = "bnClose";
			this.bnClose.Size = new System.Drawing.Size(80, 30);
			this.bnClose.TabIndex = 0;
			this.bnClose.Text = "Cancel";
			this.toolTip1.SetToolTip(this.bnClose, "Close window");
			this.bnClose.Click += new System.EventHandler(this.CloseClick);
			// 
			// procBar
			// 
			this.procBar.Dock = System.Windows.Forms.DockStyle.Top;
			this.procBar.Location = new System.Drawing.Point(0, 72);
			this.procBar.Name = "procBar";
			this.procBar.Size = new System.Drawing.Size(554, 16);
			this.procBar.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.Title,
																				 this.statusLabel});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.DockPadding.All = 2;
			this.panel1.Location = new System.Drawing.Point(0, 40);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(554, 32);
			this.panel1.TabIndex = 0;
			// 
			// Title
			// 
			this.Title.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Title.Location = new System.Drawing.Point(64, 2);
			this.Title.Name = "Title";
			this.Title.Size = new System.Drawing.Size(488, 28);
			this.Title.TabIndex = 2;
			this.Title.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// statusLabel
			// 
			this.statusLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.statusLabel.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.statusLabel.Location = new System.Drawing.Point(2, 2);
			this.statusLabel.Name = "statusLabel";
			this.statusLabel.Size = new System.Drawing.Size(62, 28);
			this.statusLabel.TabIndex = 1;
			this.statusLabel.Text = "Status:";
			this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// barLine
			// 
			this.barLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.barLine.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barLine.Location = new System.Drawing.Point(0, 318);
			this.barLine.Name = "barLine";
			this.barLine.Size = new System.Drawing.Size(554, 2);
			this.barLine.TabIndex = 5;
			// 
			// lbTop
			// 
			this.lbTop.BackColor = System.Drawing.SystemColors.Window;
			this.lbTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbTop.Name = "lbTop";
			this.lbTop.Size = new System.Drawing.Size(554, 40);
			this.lbTop.TabIndex = 6;
			this.lbTop.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// process
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(7, 16);
			this.CancelButton = this.bnClose;
			this.ClientSize = new System.Drawing.Size(554, 370);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.outlist,
																		  this.barLine,
																		  this.panel2,
																		  this.procBar,
																		  this.panel1,
																		  this.lbTop});
			this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.DockPadding.Bottom = 10;
			this.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
			this.MinimumSize = new System.Drawing.Size(562, 378);
			this.Name = "process";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Delphi To C#";
			this.panel2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Makes a change to this window on the window's own thread: the conversion runs on a worker
		/// thread, and Mono's X11 backend crashes when two threads touch it at once.
		/// </summary>
		public void Apply(MethodInvoker change)
		{
			// Invoke blocks the calling thread until the change has run on the form's thread.
			if (this.InvokeRequired)
				this.Invoke(change);
			else
				change();
		}

		private void CloseClick(object sender, System.EventArgs e)
		{
			// The comparison is exact and case-sensitive; any other text, including the initial
			// "Cancel", triggers parent.Stop().
			if ( !this.bnClose.Text.Equals("Done") )
			{
				 parent.Stop();
			}
			this.Dispose(true);
		}

		private void ClickFile(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.EnableRaisingEvents=false;
			p.StartInfo.FileName = "iexplore";
			// The file name is appended straight onto outputdir with no separator added.
			string file = parent.outputdir+"_delphi2cs.htm";
			// The path is quoted so that a directory containing spaces reaches iexplore as one
			// argument.
			p.StartInfo.Arguments = "\"" + file + "\"";
			p.Start();
		}
	}
}
