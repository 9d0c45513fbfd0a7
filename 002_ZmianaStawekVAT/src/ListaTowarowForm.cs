/*
 * Shows the products that can still be added to one przecena and copies the chosen ones into
 * twsf_PrzecenaTowar. The caller must set m_nMagazynId and m_nIdPrzeceny before the form loads,
 * because the Load handler splices both into the grid query. The OK handler reads tw_Id from each
 * selected row and runs one INSERT ... SELECT, which takes prices, margins and VAT ids straight
 * from tw__Towar and tw_Cena. The form closes with DialogResult.OK only after that insert
 * succeeds, and with Cancel from the other button.
 */
using System;
using System.Windows.Forms;
using Telvotia;
using Telvotia.DBUtils;
using Telvotia.Forms;

namespace ZmianaStawekVAT
{
    public class ListaTowarowForm : TworForm
    {
        private System.ComponentModel.IContainer components = null;
        private Telvotia.Grid.TworGrid gridTowary;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// Warehouse filter for the stock join. The constructor sets it to -1, which matches every
        /// warehouse.
        /// </summary>
        public int m_nMagazynId;
        /// <summary>
        /// Target przecena id, used both in the Load exclusion subquery and in the INSERT. It is
        /// not set in the constructor, so it stays 0 unless the caller assigns it.
        /// </summary>
        public int m_nIdPrzeceny;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.gridTowary = new Telvotia.Grid.TworGrid();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.gridTowary)).BeginInit();
            this.SuspendLayout();
            // 
            // gridTowary
            // 
            this.gridTowary.AllowUserToAddRows = false;
            this.gridTowary.AllowUserToDeleteRows = false;
            this.gridTowary.AllowUserToOrderColumns = true;
            this.gridTowary.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridTowary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridTowary.Location = new System.Drawing.Point(12, 12);
            this.gridTowary.Name = "gridTowary";
            this.gridTowary.ReadOnly = true;
            this.gridTowary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.gridTowary.Size = new System.Drawing.Size(760, 378);
            this.gridTowary.TabIndex = 0;
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(616, 400);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(697, 400);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // ListaTowarowForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 435);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.gridTowary);
            this.MinimizeBox = false;
            this.Name = "ListaTowarowForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dodaj towary do przeceny";
            this.Load += new System.EventHandler(this.ListaTowarowForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridTowary)).EndInit();
            this.ResumeLayout(false);

        }

        public ListaTowarowForm()
        {
            _strFormName = "ListaTowarowForm";
            m_nMagazynId = -1;
            InitializeComponent();
        }

        private void ListaTowarowForm_Load(object sender, EventArgs e)
        {
            // Stock is summed per product over the matching tw_Stan rows. Because both joins are
            // inner joins, products with no tw_Stan row for the warehouse or no tw_Cena row do not
            // appear. For m_nMagazynId = 3 the condition reads "st_MagId = 3 OR 3 = -1", so only
            // warehouse 3 counts. For -1 it reads "st_MagId = -1 OR -1 = -1", which is true for
            // every row, so all warehouses are summed. NOT IN hides products already in this
            // przecena.
            gridTowary.SetQuery(@"select tw_Id, 
tw_Symbol As [Symbol], 
tw_Nazwa As [Nazwa], 
grt_Nazwa As [Grupa], 
sum(st_Stan) As [Stan], 
sum(st_Stan - st_StanRez) As [Dostępne], 
tw_JednMiary As [JM], 
tc_CenaNetto0 As [Cena kartotekowa] 
from tw__Towar 
inner join tw_Stan on st_TowId = tw_Id AND (st_MagId = " + m_nMagazynId.ToString() + " OR " + m_nMagazynId.ToString() + @" = -1 ) 
inner join tw_Cena ON tc_IdTowar = tw_Id 
left join sl_GrupaTw On grt_Id = tw_IdGrupa 
where tw_Id NOT IN (select tcf_IdTowar from twsf_PrzecenaTowar where tcf_IdPrzeceny = " + m_nIdPrzeceny.ToString() + @") 
group by tw_Id,tw_Symbol,tw_Nazwa,grt_Nazwa,tw_JednMiary,tc_CenaNetto0 
order by tw_Symbol");

            // When IsDemo returns true, only one row can be selected, so each OK adds at most one
            // product.
            gridTowary.MultiSelect = !TworApplication.getInstance().IsDemo();
            gridTowary.m_bEnableSearch = true;
            gridTowary.m_bEnableFilter = true;
            gridTowary.m_bEnableMenu = true;
            gridTowary.m_strColId = "tw_Id";
            gridTowary.Initialize();
            gridTowary.RefreshGrid(_sqlConn);
            // The id column is hidden but kept in the data, because button2_Click reads it from
            // each selected row.
            gridTowary.Columns["tw_Id"].Visible = false;
            gridTowary.SetCurrencyColumn("Stan");
            gridTowary.SetCurrencyColumn("Dostępne");
            gridTowary.SetCurrencyColumn("Cena kartotekowa");
            gridTowary.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Builds an SQL IN list from the selected ids. Rows 5 and 9 give "(5,9," here, and the
            // appended "-1)" closes the list after the trailing comma. An empty selection leaves
            // "(" and only shows a warning.
            String strIds = "(";
            foreach (DataGridViewRow rw in gridTowary.SelectedRows)
            {
                strIds = strIds + rw.Cells["tw_Id"].Value.ToString() + ",";
            }
            if (strIds == "(")
            {
                Utlis.ShowWarning("Należy zaznaczyć towary do dodania");
                return;
            }
            strIds += "-1)";

            // Level 0 contributes only net and gross prices, paired with tc_ columns in the values
            // list.
            String strKolumny = "tcf_IdPrzeceny,tcf_IdTowar,tcf_CenaNetto0,tcf_CenaBrutto0,";
            String strWartosci = m_nIdPrzeceny.ToString() + ",tw_Id,tc_CenaNetto0,tc_CenaBrutto0,";
            // Levels 1 to 10 each add five columns (net, gross, Zysk, Narzut, Marza) in the same
            // order on both sides, so INSERT ... SELECT pairs them by position. Each piece ends
            // with a comma, which the VAT columns appended next rely on.
            for (int i = 1; i <= 10; i++)
            {
                strKolumny += "tcf_CenaNetto" + i.ToString() + ",tcf_CenaBrutto" + i.ToString() + ",tcf_Zysk" + i.ToString() + ",tcf_Narzut" + i.ToString() + ",tcf_Marza" + i.ToString() + ",";
                strWartosci += "tc_CenaNetto" + i.ToString() + ",tc_CenaBrutto" + i.ToString() + ",tc_Zysk" + i.ToString() + ",tc_Narzut" + i.ToString() + ",tc_Marza" + i.ToString() + ",";
            }
            // The NOT IN repeats the Load filter, so rows inserted into this przecena after the
            // grid was filled are not copied a second time.
            String strSql = "INSERT INTO twsf_PrzecenaTowar (" + strKolumny + "tcf_VatIdSprzedazy,tcf_VatIdZakupu,tcf_JakPrzySp) SELECT " + strWartosci + "tw_IdVatSp,tw_IdVatZak,tw_JakPrzySp " +
                "FROM tw__Towar INNER JOIN tw_Cena ON tc_IdTowar = tw_Id WHERE tw_Id IN " + strIds +
                " AND tw_Id NOT IN (select tcf_IdTowar from twsf_PrzecenaTowar where tcf_IdPrzeceny = " + m_nIdPrzeceny.ToString() + ")";
            // On failure the form stays open with the selection intact, so the user can retry or
            // cancel.
            if (!Sql.ExecuteCommand(strSql, _sqlConn))
            {
                Utlis.ShowWarning("Nie udało się dodać towarów do przeceny");
                return;
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
