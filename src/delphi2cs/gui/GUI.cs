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
		private System.Windows.Forms.Button bnLicence;
		private System.Windows.Forms.Button bnRules;
		private System.Windows.Forms.Label project;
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
			this.bnLicence = new System.Windows.Forms.Button();
			this.bnRules = new System.Windows.Forms.Button();
			this.project = new System.Windows.Forms.Label();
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
			this.bnLicence.Location = new System.Drawing.Point(400, 112);
			this.bnLicence.Size = new System.Drawing.Size(100, 24);
			this.bnLicence.Text = "Licence...";
			this.bnLicence.Click += new System.EventHandler(this.LicenceClick);
			this.bnRules.Location = new System.Drawing.Point(400, 144);
			this.bnRules.Size = new System.Drawing.Size(100, 24);
			this.bnRules.Text = "Rules doc";
			this.bnRules.Click += new System.EventHandler(this.RulesClick);
			this.project.Location = new System.Drawing.Point(12, 80);
			this.project.Size = new System.Drawing.Size(380, 88);
			this.status.Text = " Ready";
			this.status.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.startDate.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.expiredDay.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] { this.status, this.startDate, this.expiredDay });
			this.statusBar.ShowPanels = true;
			this.ClientSize = new System.Drawing.Size(512, 204);
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.source, this.output, this.bnSource, this.bnOutput, this.bnConvert, this.bnLicence, this.bnRules, this.project, this.statusBar });
			this.Text = "Delphi To C#";
		}

		private void SourceClick(object sender, System.EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = "Delphi project (*.dpr)|*.dpr";
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				source.Text = dialog.FileName;
				ShowProject(dialog.FileName);
			}
		}

		/// <summary>
		/// Shows the picked project's program name and its units, each with its file when it has one.
		/// </summary>
		private void ShowProject(string file)
		{
			try
			{
				DelphiProjectParser parser = new DelphiProjectParser(file);
				string units = "";
				for (int i = 0; i < parser.unitNames.Count; i++)
					units += (i > 0 ? ", " : "") + parser.unitNames[i] + (parser.unitAliases[i] != null ? " (" + parser.unitAliases[i] + ")" : "");
				project.Text = "Program: " + parser.programName + "\r\nUnits: " + units;
			}
			catch (Exception ex)
			{
				project.Text = ex.Message;
			}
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
		/// Asks for the licence text "user key date" and says whether LicenseChecker accepts it.
		/// </summary>
		private void LicenceClick(object sender, System.EventArgs e)
		{
			Form dialog = new Form();
			TextBox text = new TextBox();
			Button ok = new Button();
			text.Location = new System.Drawing.Point(12, 12);
			text.Size = new System.Drawing.Size(380, 22);
			ok.Location = new System.Drawing.Point(400, 11);
			ok.Size = new System.Drawing.Size(100, 24);
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			dialog.AcceptButton = ok;
			dialog.ClientSize = new System.Drawing.Size(512, 46);
			dialog.Controls.AddRange(new Control[] { text, ok });
			dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
			dialog.StartPosition = FormStartPosition.CenterParent;
			dialog.Text = "Licence: user key date";
			if (dialog.ShowDialog(this) != DialogResult.OK)
				return;
			LicenseChecker.Initialize(text.Text);
			bool accepted = LicenseChecker.licenseStatus == 0 || LicenseChecker.licenseStatus == 2;
			MessageBox.Show(this, accepted ? "Licence accepted." : "Licence refused.", this.Text);
		}

		/// <summary>
		/// Writes the rules' HTML pages (RuleDocBuilder shows a message box when it is done).
		/// </summary>
		private void RulesClick(object sender, System.EventArgs e)
		{
			new RuleDocBuilder().GenerateAll();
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
