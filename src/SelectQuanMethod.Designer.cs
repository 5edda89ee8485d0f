namespace QuantifyClassLibrary
{
    partial class SelectQuanMethod
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.methodFile = new System.Windows.Forms.TextBox();
            this.openClose = new System.Windows.Forms.Button();
            this.status = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numRecords = new System.Windows.Forms.TextBox();
            this.import = new System.Windows.Forms.Button();
            this.importSummary = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.templateMethod = new System.Windows.Forms.TextBox();
            this.saveMethod = new System.Windows.Forms.TextBox();
            this.selectTemplate = new System.Windows.Forms.Button();
            this.selectSaveMethod = new System.Windows.Forms.Button();
            this.analysisID = new System.Windows.Forms.TextBox();
            this.export = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.openTemplateDialog = new System.Windows.Forms.OpenFileDialog();
            this.openSaveMethodDialog = new System.Windows.Forms.OpenFileDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(49, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(62, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Method file:";
            // 
            // methodFile
            // 
            this.methodFile.Location = new System.Drawing.Point(120, 14);
            this.methodFile.Name = "methodFile";
            this.methodFile.Size = new System.Drawing.Size(190, 20);
            this.methodFile.TabIndex = 1;
            // 
            // openClose
            // 
            this.openClose.Location = new System.Drawing.Point(316, 11);
            this.openClose.Name = "openClose";
            this.openClose.Size = new System.Drawing.Size(91, 25);
            this.openClose.TabIndex = 2;
            this.openClose.Text = "Open";
            this.openClose.UseVisualStyleBackColor = true;
            this.openClose.Click += new System.EventHandler(this.openClose_Click);
            // 
            // status
            // 
            this.status.AutoSize = true;
            this.status.Location = new System.Drawing.Point(413, 17);
            this.status.Name = "status";
            this.status.Size = new System.Drawing.Size(39, 13);
            this.status.TabIndex = 3;
            this.status.Text = "Closed";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 51);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(97, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Number of records:";
            // 
            // numRecords
            // 
            this.numRecords.Location = new System.Drawing.Point(121, 46);
            this.numRecords.Name = "numRecords";
            this.numRecords.Size = new System.Drawing.Size(78, 20);
            this.numRecords.TabIndex = 5;
            // 
            // import
            // 
            this.import.Location = new System.Drawing.Point(205, 43);
            this.import.Name = "import";
            this.import.Size = new System.Drawing.Size(202, 24);
            this.import.TabIndex = 6;
            this.import.Text = "Import into DB";
            this.import.UseVisualStyleBackColor = true;
            this.import.Click += new System.EventHandler(this.import_Click);
            // 
            // importSummary
            // 
            this.importSummary.AutoSize = true;
            this.importSummary.Location = new System.Drawing.Point(133, 96);
            this.importSummary.Name = "importSummary";
            this.importSummary.Size = new System.Drawing.Size(0, 13);
            this.importSummary.TabIndex = 7;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.import);
            this.groupBox1.Controls.Add(this.numRecords);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.status);
            this.groupBox1.Controls.Add(this.openClose);
            this.groupBox1.Controls.Add(this.methodFile);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(10, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(475, 85);
            this.groupBox1.TabIndex = 8;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Import";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.export);
            this.groupBox2.Controls.Add(this.analysisID);
            this.groupBox2.Controls.Add(this.selectSaveMethod);
            this.groupBox2.Controls.Add(this.selectTemplate);
            this.groupBox2.Controls.Add(this.saveMethod);
            this.groupBox2.Controls.Add(this.templateMethod);
            this.groupBox2.Location = new System.Drawing.Point(12, 103);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(472, 144);
            this.groupBox2.TabIndex = 9;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Export";
            // 
            // templateMethod
            // 
            this.templateMethod.Location = new System.Drawing.Point(121, 26);
            this.templateMethod.Name = "templateMethod";
            this.templateMethod.Size = new System.Drawing.Size(250, 20);
            this.templateMethod.TabIndex = 0;
            // 
            // saveMethod
            // 
            this.saveMethod.Location = new System.Drawing.Point(121, 57);
            this.saveMethod.Name = "saveMethod";
            this.saveMethod.Size = new System.Drawing.Size(250, 20);
            this.saveMethod.TabIndex = 1;
            // 
            // selectTemplate
            // 
            this.selectTemplate.Location = new System.Drawing.Point(377, 23);
            this.selectTemplate.Name = "selectTemplate";
            this.selectTemplate.Size = new System.Drawing.Size(83, 25);
            this.selectTemplate.TabIndex = 2;
            this.selectTemplate.Text = "Select...";
            this.selectTemplate.UseVisualStyleBackColor = true;
            this.selectTemplate.Click += new System.EventHandler(this.selectTemplate_Click);
            // 
            // selectSaveMethod
            // 
            this.selectSaveMethod.Location = new System.Drawing.Point(377, 54);
            this.selectSaveMethod.Name = "selectSaveMethod";
            this.selectSaveMethod.Size = new System.Drawing.Size(83, 25);
            this.selectSaveMethod.TabIndex = 3;
            this.selectSaveMethod.Text = "Select...";
            this.selectSaveMethod.UseVisualStyleBackColor = true;
            this.selectSaveMethod.Click += new System.EventHandler(this.selectSaveMethod_Click);
            // 
            // analysisID
            // 
            this.analysisID.Location = new System.Drawing.Point(295, 86);
            this.analysisID.Name = "analysisID";
            this.analysisID.Size = new System.Drawing.Size(76, 20);
            this.analysisID.TabIndex = 4;
            // 
            // export
            // 
            this.export.Location = new System.Drawing.Point(377, 83);
            this.export.Name = "export";
            this.export.Size = new System.Drawing.Size(83, 25);
            this.export.TabIndex = 5;
            this.export.Text = "EXPORT";
            this.export.UseVisualStyleBackColor = true;
            this.export.Click += new System.EventHandler(this.export_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 29);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(93, 13);
            this.label3.TabIndex = 6;
            this.label3.Text = "Template Method:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 60);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(87, 13);
            this.label4.TabIndex = 7;
            this.label4.Text = "Save method as:";
            // 
            // openTemplateDialog
            // 
            this.openTemplateDialog.Filter = "Quan Method|*.mdb";
            // 
            // openSaveMethodDialog
            // 
            this.openSaveMethodDialog.Filter = "Quan Method|*.mdb";
            // 
            // SelectQuanMethod
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 259);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.importSummary);
            this.Name = "SelectQuanMethod";
            this.Text = "Import/Export Quan Method";
            this.Load += new System.EventHandler(this.SelectQuanMethod_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.SelectQuanMethod_FormClosed);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox methodFile;
        private System.Windows.Forms.Button openClose;
        private System.Windows.Forms.Label status;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox numRecords;
        private System.Windows.Forms.Button import;
        private System.Windows.Forms.Label importSummary;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button export;
        private System.Windows.Forms.TextBox analysisID;
        private System.Windows.Forms.Button selectSaveMethod;
        private System.Windows.Forms.Button selectTemplate;
        private System.Windows.Forms.TextBox saveMethod;
        private System.Windows.Forms.TextBox templateMethod;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.OpenFileDialog openTemplateDialog;
        private System.Windows.Forms.OpenFileDialog openSaveMethodDialog;
    }
}
