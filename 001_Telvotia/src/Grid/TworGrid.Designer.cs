namespace Telvotia.Grid
{
    using System.ComponentModel;
    using System.Data.SqlClient;
    using System.Windows.Forms;
    using System.Collections;
    using Printing.DataGridViewPrint.DotNet2.Tools;
    using Microsoft.Win32;
    using Telvotia.Controls;
    using Telvotia.Forms;

    public partial class TworGrid : DataGridView
    {
        private IContainer components;

        private ContextMenuStrip gridMenu;
        private ToolStripMenuItem separatorMenuItem;
        private ToolStripMenuItem kopiujListęCTRLXToolStripMenuItem;
        private ToolStripMenuItem parametryListyCTRLF10ToolStripMenuItem;
        private ToolStripMenuItem szukajCTRLFToolStripMenuItem;
        private ToolStripMenuItem filterToolStripMenuItem;
        private ToolStripMenuItem drukujListeMenuItem;
        private ToolStripMenuItem OdswiezListeMenuItem;
        private ToolStripMenuItem OProgramieMenuItem;
        private System.Drawing.Printing.PrintDocument printDocument;
        private System.Windows.Forms.PrintDialog printDialog;
        private System.Windows.Forms.PrintPreviewDialog printPreviewDialog;

        private Hashtable _tworControls;

        public void SetConnection(SqlConnection conn)
        {
            _sqlConn = conn;
        }
    }
}
