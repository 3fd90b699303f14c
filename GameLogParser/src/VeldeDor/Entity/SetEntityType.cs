/*
 * Walks a user through a list of entities of unknown kind, one at a time, so each can be marked as
 * Human or NPC. The caller passes its ArrayList to SetUnkownEntityList before showing the form,
 * and the Shown event then displays the first entry. gCurrentIndex is the shared cursor: the type
 * buttons and the arrow buttons move it, and ShowItem either displays the entry under it or closes
 * the form once the index runs past the end. Each choice is written straight back into the
 * caller's list, so the caller reads the results from that same list after the form closes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GameLogParser;
using GuildStats_Shared_All;

namespace VeldeDor.Entity
{
    public class SetEntityType : Form
    {
        private ArrayList gEntityList;
        private int gCurrentIndex;
        private stEntityNPC gCurrentEntity;

        private IContainer components = null;
        private TextBox tbEntityName;
        private Button bHuman;
        private Button bNPC;
        private Button bSkip;
        private Label lEntityLeft;
        private Button bPrev;
        private Button bNext;
        private Label lEntityLeftCount;

        public SetEntityType()
        {
            this.InitializeComponent();
            this.gCurrentIndex = 0;
            this.Shown += new EventHandler(this.SetEntityType_Shown);
        }

        private void SetEntityType_Shown(object sender, EventArgs e)
        {
            this.ShowItem();
        }

        /// <summary>
        /// Must be called before the form is shown, because the Shown handler reads this list; the
        /// form keeps the caller's list itself and edits it in place.
        /// </summary>
        public void SetUnkownEntityList(ArrayList EntityList)
        {
            this.gEntityList = EntityList;
        }

        /// <summary>
        /// With an empty list the form closes as soon as it is shown. The counter is one-based, so
        /// index 0 of five entries reads 1/5.
        /// </summary>
        private void ShowItem()
        {
            if (this.gCurrentIndex >= this.gEntityList.Count)
            {
                base.Close();
            }
            else
            {
                this.gCurrentEntity = (stEntityNPC) this.gEntityList[this.gCurrentIndex];
                this.tbEntityName.Text = this.gCurrentEntity.Name;
                this.lEntityLeftCount.Text = (this.gCurrentIndex + 1) + "/" + this.gEntityList.Count;
            }
        }

        private void bHuman_Click(object sender, EventArgs e)
        {
            this.gCurrentEntity.EntityType = eEntityType.Human;
            // Storing the entity back at the same slot is what makes the choice visible in the
            // caller's list.
            this.gEntityList[this.gCurrentIndex] = this.gCurrentEntity;
            this.gCurrentIndex++;
            this.ShowItem();
        }

        private void bNPC_Click(object sender, EventArgs e)
        {
            this.gCurrentEntity.EntityType = eEntityType.NPC;
            this.gEntityList[this.gCurrentIndex] = this.gCurrentEntity;
            this.gCurrentIndex++;
            this.ShowItem();
        }

        private void bPrev_Click(object sender, EventArgs e)
        {
            if (this.gCurrentIndex != 0)
            {
                this.gCurrentIndex--;
                this.ShowItem();
            }
        }

        private void bNext_Click(object sender, EventArgs e)
        {
            // Stepping forward from the last entry moves the index to Count, so ShowItem closes
            // the form; Skip behaves the same way.
            if (this.gCurrentIndex < this.gEntityList.Count)
            {
                this.gCurrentIndex++;
                this.ShowItem();
            }
        }

        private void bSkip_Click(object sender, EventArgs e)
        {
            if (this.gCurrentIndex < this.gEntityList.Count)
            {
                this.gCurrentIndex++;
                this.ShowItem();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tbEntityName = new TextBox();
            this.bHuman = new Button();
            this.bNPC = new Button();
            this.bSkip = new Button();
            this.lEntityLeft = new Label();
            this.bPrev = new Button();
            this.bNext = new Button();
            this.lEntityLeftCount = new Label();
            this.SuspendLayout();
            //
            // tbEntityName
            //
            this.tbEntityName.Location = new Point(12, 12);
            this.tbEntityName.Name = "tbEntityName";
            this.tbEntityName.ReadOnly = true;
            this.tbEntityName.Size = new Size(169, 20);
            this.tbEntityName.TabIndex = 0;
            //
            // bHuman
            //
            this.bHuman.Location = new Point(187, 9);
            this.bHuman.Name = "bHuman";
            this.bHuman.Size = new Size(75, 23);
            this.bHuman.TabIndex = 1;
            this.bHuman.Text = "Human";
            this.bHuman.UseVisualStyleBackColor = true;
            this.bHuman.Click += new EventHandler(this.bHuman_Click);
            //
            // bNPC
            //
            this.bNPC.Location = new Point(187, 38);
            this.bNPC.Name = "bNPC";
            this.bNPC.Size = new Size(75, 23);
            this.bNPC.TabIndex = 2;
            this.bNPC.Text = "NPC";
            this.bNPC.UseVisualStyleBackColor = true;
            this.bNPC.Click += new EventHandler(this.bNPC_Click);
            //
            // bSkip
            //
            this.bSkip.Location = new Point(187, 67);
            this.bSkip.Name = "bSkip";
            this.bSkip.Size = new Size(75, 23);
            this.bSkip.TabIndex = 3;
            this.bSkip.Text = "Skip";
            this.bSkip.UseVisualStyleBackColor = true;
            this.bSkip.Click += new EventHandler(this.bSkip_Click);
            //
            // lEntityLeft
            //
            this.lEntityLeft.AutoSize = true;
            this.lEntityLeft.Location = new Point(12, 43);
            this.lEntityLeft.Name = "lEntityLeft";
            this.lEntityLeft.Size = new Size(104, 13);
            this.lEntityLeft.TabIndex = 4;
            this.lEntityLeft.Text = "Unkown Entitys left: ";
            //
            // bPrev
            //
            this.bPrev.Location = new Point(12, 66);
            this.bPrev.Name = "bPrev";
            this.bPrev.Size = new Size(36, 23);
            this.bPrev.TabIndex = 5;
            this.bPrev.Text = "<-";
            this.bPrev.UseVisualStyleBackColor = true;
            this.bPrev.Click += new EventHandler(this.bPrev_Click);
            //
            // bNext
            //
            this.bNext.Location = new Point(54, 67);
            this.bNext.Name = "bNext";
            this.bNext.Size = new Size(36, 23);
            this.bNext.TabIndex = 6;
            this.bNext.Text = "->";
            this.bNext.UseVisualStyleBackColor = true;
            this.bNext.Click += new EventHandler(this.bNext_Click);
            //
            // lEntityLeftCount
            //
            this.lEntityLeftCount.AutoSize = true;
            this.lEntityLeftCount.Location = new Point(122, 43);
            this.lEntityLeftCount.Name = "lEntityLeftCount";
            this.lEntityLeftCount.Size = new Size(24, 13);
            this.lEntityLeftCount.TabIndex = 7;
            this.lEntityLeftCount.Text = "0/0";
            //
            // SetEntityType
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(274, 101);
            this.Controls.Add(this.lEntityLeftCount);
            this.Controls.Add(this.bNext);
            this.Controls.Add(this.bPrev);
            this.Controls.Add(this.lEntityLeft);
            this.Controls.Add(this.bSkip);
            this.Controls.Add(this.bNPC);
            this.Controls.Add(this.bHuman);
            this.Controls.Add(this.tbEntityName);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetEntityType";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Set entity type";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
