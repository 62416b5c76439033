/*
 * Modal form that asks for a player count for a dual dialog. The OK handler sets DialogResult to
 * OK before closing, so a caller can tell that case apart and then read NumPlayers.
 */
using System;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Security;

namespace EoCPlugin
{
    public partial class MDualDialogPlayerWindow : Form
    {
        public MDualDialogPlayerWindow()
        {
            InitializeComponent();
        }

        public int NumPlayers
        {
            get
            {
                // The designer limits the spinner to 1 through 4, so this conversion stays in that
                // range.
                return decimal.ToInt32(this.m_PlayerCount.Value);
            }
        }

        private void m_OK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }
}
