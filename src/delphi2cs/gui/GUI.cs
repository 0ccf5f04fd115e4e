using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace delphi2cs.gui
{
	/// <summary>
	/// Main window: picks a Delphi project and an output folder and runs the conversion.
	/// </summary>
	public class GUI : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox source;
		private System.Windows.Forms.TextBox output;
		private System.Windows.Forms.Button bnSource;
		private System.Windows.Forms.Button bnOutput;
		private System.Windows.Forms.Button bnConvert;
		private System.Windows.Forms.StatusBar statusBar;
		public System.Windows.Forms.StatusBarPanel status;
		public System.Windows.Forms.StatusBarPanel startDate;
		public System.Windows.Forms.StatusBarPanel expiredDay;
		public string outputdir;
		private Thread worker;

		public GUI()
		{
			InitializeComponent();
			Directory.CreateDirectory(ScriptTypeMapper.RulesDirectory);
			Directory.CreateDirectory(ScriptTypeMapper.LogsDirectory);
			TypeInfoRegistry.Initialize();
			TypeInfoRegistry.InitializeEnvironment(this);
		}

		private void InitializeComponent()
		{
			this.source = new System.Windows.Forms.TextBox();
			this.output = new System.Windows.Forms.TextBox();
			this.bnSource = new System.Windows.Forms.Button();
			this.bnOutput = new System.Windows.Forms.Button();
			this.bnConvert = new System.Windows.Forms.Button();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.status = new System.Windows.Forms.StatusBarPanel();
			this.startDate = new System.Windows.Forms.StatusBarPanel();
			this.expiredDay = new System.Windows.Forms.StatusBarPanel();
			this.source.Location = new System.Drawing.Point(12, 12);
			this.source.Size = new System.Drawing.Size(380, 22);
			this.output.Location = new System.Drawing.Point(12, 44);
			this.output.Size = new System.Drawing.Size(380, 22);
			this.bnSource.Location = new System.Drawing.Point(400, 11);
			this.bnSource.Size = new System.Drawing.Size(100, 24);
			this.bnSource.Text = "Project...";
			this.bnSource.Click += new System.EventHandler(this.SourceClick);
			this.bnOutput.Location = new System.Drawing.Point(400, 43);
			this.bnOutput.Size = new System.Drawing.Size(100, 24);
			this.bnOutput.Text = "Output...";
			this.bnOutput.Click += new System.EventHandler(this.OutputClick);
			this.bnConvert.Location = new System.Drawing.Point(400, 80);
			this.bnConvert.Size = new System.Drawing.Size(100, 24);
			this.bnConvert.Text = "Convert";
			this.bnConvert.Click += new System.EventHandler(this.ConvertClick);
			this.status.Text = " Ready";
			this.status.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.startDate.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.expiredDay.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] { this.status, this.startDate, this.expiredDay });
			this.statusBar.ShowPanels = true;
			this.ClientSize = new System.Drawing.Size(512, 140);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.source, this.output, this.bnSource, this.bnOutput, this.bnConvert, this.statusBar });
			this.Text = "Delphi To C#";
		}

		private void SourceClick(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Delphi project (*.dpr)|*.dpr";
			if (dialog.ShowDialog(this) == DialogResult.OK)
				source.Text = dialog.FileName;
		}

		private void OutputClick(object sender, System.EventArgs e)
		{
			FolderBrowserDialog dialog = new FolderBrowserDialog();
			if (dialog.ShowDialog(this) == DialogResult.OK)
				output.Text = dialog.SelectedPath;
		}

		private void ConvertClick(object sender, System.EventArgs e)
		{
			if (source.Text.Trim().Length == 0 || output.Text.Trim().Length == 0)
			{
				MessageBox.Show(this, "Choose a Delphi project and an output folder.", this.Text);
				return;
			}
			Convert(source.Text, output.Text);
		}

		/// <summary>
		/// Converts the project on a worker thread while the progress window is shown modally.
		/// </summary>
		public void Convert(string project, string folder)
		{
			process view = new process(this);
			ProjectConverter converter = new ProjectConverter(Path.GetFullPath(project), folder, view);
			outputdir = converter.OutputDirectory;
			worker = new Thread(delegate()
			{
				try
				{
					converter.Convert();
				}
				catch (ThreadAbortException)
				{
				}
				catch (Exception ex)
				{
					view.BeginInvoke(new MethodInvoker(delegate() { MessageBox.Show(view, ex.Message, view.Text); }));
				}
			});
			view.Load += delegate { worker.Start(); };
			view.ShowDialog(this);
		}

		public void Stop()
		{
			if (worker != null && worker.IsAlive)
				worker.Abort();
		}

		[STAThread]
		static void Main()
		{
			Application.Run(new GUI());
		}
	}
}
