/*
 * Lets the user set new sales and purchase VAT rates for a chosen set of goods in one repricing,
 * then recomputes their prices. The caller fills m_nIdPrzeceny and m_ListaIdow before showing the
 * form. On load, the rate combos are filled from sl_StawkaVAT, and the grid lists each named price
 * slot with a per-slot choice to keep either net or gross unchanged. On OK, AktualizujTowary runs
 * up to three UPDATE statements on twsf_PrzecenaTowar through the inherited _sqlConn: first the
 * VAT ids, then the prices, then profit figures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Telvotia;
using Telvotia.Controls;
using Telvotia.DBUtils;
using Telvotia.Forms;

namespace ZmianaStawekVAT {
  public class ZbiorczaZmianastawkaVATForm : TworForm {
    private IContainer components;
    private TworCombobox cbRodzajCeny;
    private Label label10;
    private TworDBComboBox cbVatZakDst;
    private Label label9;
    private TworDBComboBox cbVatSprzDst;
    private Label label8;
    private Button button2;
    private Button button1;
    private Telvotia.Grid.TworGrid gridCen;
    private DataGridViewComboBoxColumn VatSp;
    private DataGridViewComboBoxColumn VatZak;
    private DataGridViewComboBoxColumn Przeliczanie;

    /// <summary>
    /// Selects which repricing's rows are updated; every UPDATE filters on tcf_IdPrzeceny equal to
    /// this.
    /// </summary>
    public int m_nIdPrzeceny;
    /// <summary>
    /// Goods ids whose rows are changed; each element is turned into SQL text with ToString.
    /// </summary>
    public ArrayList m_ListaIdow;

    /// <summary> 
    /// Zwolnij wszystkie używane zasoby.
    /// </summary>
    /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zwolnione; Fałsz w przeciwnym wypadku.</param>
    protected override void Dispose( bool disposing ) {
      if( disposing && (components != null) ) {
        components.Dispose();
      }
      base.Dispose( disposing );
    }
    #region Windows Form Designer generated code

    /// <summary>
    /// Metoda wymagana do obsługi projektanta — nie należy modyfikować 
    /// jej zawartości w edytorze kodu.
    /// </summary>
    private void InitializeComponent() {
      this.cbRodzajCeny = new Telvotia.Controls.TworCombobox();
      this.label10 = new System.Windows.Forms.Label();
      this.cbVatZakDst = new Telvotia.Controls.TworDBComboBox();
      this.label9 = new System.Windows.Forms.Label();
      this.cbVatSprzDst = new Telvotia.Controls.TworDBComboBox();
      this.label8 = new System.Windows.Forms.Label();
      this.button2 = new System.Windows.Forms.Button();
      this.button1 = new System.Windows.Forms.Button();
      this.gridCen = new Telvotia.Grid.TworGrid();
      this.VatSp = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.VatZak = new System.Windows.Forms.DataGridViewComboBoxColumn();
      this.Przeliczanie = new System.Windows.Forms.DataGridViewComboBoxColumn();
      ((System.ComponentModel.ISupportInitialize)(this.gridCen)).BeginInit();
      this.SuspendLayout();
      // 
      // cbRodzajCeny
      // 
      this.cbRodzajCeny.DisplayMember = "Caption";
      this.cbRodzajCeny.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbRodzajCeny.FormattingEnabled = true;
      this.cbRodzajCeny.Location = new System.Drawing.Point(458, 27);
      this.cbRodzajCeny.Name = "cbRodzajCeny";
      this.cbRodzajCeny.Size = new System.Drawing.Size(114, 21);
      this.cbRodzajCeny.TabIndex = 12;
      this.cbRodzajCeny.Visible = false;
      // 
      // label10
      // 
      this.label10.AutoSize = true;
      this.label10.Location = new System.Drawing.Point(455, 11);
      this.label10.Name = "label10";
      this.label10.Size = new System.Drawing.Size(35, 13);
      this.label10.TabIndex = 11;
      this.label10.Text = "Cena:";
      this.label10.Visible = false;
      // 
      // cbVatZakDst
      // 
      this.cbVatZakDst.DisplayMember = "Caption";
      this.cbVatZakDst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbVatZakDst.FormattingEnabled = true;
      this.cbVatZakDst.Location = new System.Drawing.Point(212, 27);
      this.cbVatZakDst.Name = "cbVatZakDst";
      this.cbVatZakDst.Size = new System.Drawing.Size(173, 21);
      this.cbVatZakDst.TabIndex = 10;
      // 
      // label9
      // 
      this.label9.AutoSize = true;
      this.label9.Location = new System.Drawing.Point(209, 11);
      this.label9.Name = "label9";
      this.label9.Size = new System.Drawing.Size(108, 13);
      this.label9.TabIndex = 9;
      this.label9.Text = "Stawka VAT zakupu:";
      // 
      // cbVatSprzDst
      // 
      this.cbVatSprzDst.DisplayMember = "Caption";
      this.cbVatSprzDst.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbVatSprzDst.FormattingEnabled = true;
      this.cbVatSprzDst.Location = new System.Drawing.Point(19, 27);
      this.cbVatSprzDst.Name = "cbVatSprzDst";
      this.cbVatSprzDst.Size = new System.Drawing.Size(187, 21);
      this.cbVatSprzDst.TabIndex = 8;
      // 
      // label8
      // 
      this.label8.AutoSize = true;
      this.label8.Location = new System.Drawing.Point(16, 11);
      this.label8.Name = "label8";
      this.label8.Size = new System.Drawing.Size(120, 13);
      this.label8.TabIndex = 7;
      this.label8.Text = "Stawka VAT sprzedaży:";
      // 
      // button2
      // 
      this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button2.Location = new System.Drawing.Point(415, 220);
      this.button2.Name = "button2";
      this.button2.Size = new System.Drawing.Size(75, 23);
      this.button2.TabIndex = 14;
      this.button2.Text = "OK";
      this.button2.UseVisualStyleBackColor = true;
      this.button2.Click += new System.EventHandler(this.button2_Click);
      // 
      // button1
      // 
      this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button1.Location = new System.Drawing.Point(496, 220);
      this.button1.Name = "button1";
      this.button1.Size = new System.Drawing.Size(75, 23);
      this.button1.TabIndex = 13;
      this.button1.Text = "Anuluj";
      this.button1.UseVisualStyleBackColor = true;
      this.button1.Click += new System.EventHandler(this.button1_Click);
      // 
      // gridCen
      // 
      this.gridCen.AllowUserToAddRows = false;
      this.gridCen.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.gridCen.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
      this.gridCen.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.gridCen.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.VatSp,
            this.VatZak,
            this.Przeliczanie});
      this.gridCen.Location = new System.Drawing.Point(19, 54);
      this.gridCen.Name = "gridCen";
      this.gridCen.Size = new System.Drawing.Size(552, 150);
      this.gridCen.TabIndex = 15;
      // 
      // VatSp
      // 
      this.VatSp.HeaderText = "VAT sprzedaży";
      this.VatSp.Name = "VatSp";
      this.VatSp.Visible = false;
      // 
      // VatZak
      // 
      this.VatZak.HeaderText = "VAT zakupu";
      this.VatZak.Name = "VatZak";
      this.VatZak.Visible = false;
      // 
      // Przeliczanie
      // 
      this.Przeliczanie.HeaderText = "Przeliczanie cen";
      this.Przeliczanie.Name = "Przeliczanie";
      // 
      // ZbiorczaZmianastawkaVATForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(583, 255);
      this.Controls.Add(this.gridCen);
      this.Controls.Add(this.button2);
      this.Controls.Add(this.button1);
      this.Controls.Add(this.cbRodzajCeny);
      this.Controls.Add(this.label10);
      this.Controls.Add(this.cbVatZakDst);
      this.Controls.Add(this.label9);
      this.Controls.Add(this.cbVatSprzDst);
      this.Controls.Add(this.label8);
      this.Name = "ZbiorczaZmianastawkaVATForm";
      this.Text = "Zmień stawki VAT";
      this.Load += new System.EventHandler(this.ZbiorczaZmianastawkaVATForm_Load);
      ((System.ComponentModel.ISupportInitialize)(this.gridCen)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion

    public ZbiorczaZmianastawkaVATForm() {
      _strFormName = "ZmianaStawekForm";
      // The list is created here, so callers only add ids and never need to allocate it.
      m_ListaIdow = new ArrayList();

      InitializeComponent();
    }

    private void button2_Click( object sender, EventArgs e ) {
      // A purchase value of 0 is the "same as sales" entry added in the Load handler.
      int nVatSprz = (int)cbVatSprzDst.GetCurrentVal();
      int nVatZak = (int)cbVatZakDst.GetCurrentVal(); ;
      // On failure the form stays open, so the user can change the choices and retry.
      if( !AktualizujTowary( nVatZak, nVatSprz ) ) {
        Utlis.ShowWarning( "Przy aktualizacji wystąpił błąd, szczegóły w pliku Errors.txt" );
        return;
      }
      DialogResult = DialogResult.OK;
      Close();
    }

    private bool AktualizujTowary(int nStawkaZakupu,int nStawkaSprzedazy) {
      try {
        // Builds the IN list with a trailing -1, so ids {5,7} give "(5,7,-1)" and an empty list
        // gives "(-1)", which is still valid SQL.
        string strIdsTowar = "(";
        for( int n = 0; n < m_ListaIdow.Count; n++ ) {
          strIdsTowar = strIdsTowar + m_ListaIdow[n].ToString()+",";
        }
        strIdsTowar += "-1)";


        string strCommand =""; 
        // Any positive purchase id is stored as chosen with tcf_JakPrzySp = 0. The 0 option copies
        // the sales id into tcf_VatIdZakupu and sets the flag to 1.
        if( nStawkaZakupu > 0) {
          strCommand = "UPDATE twsf_PrzecenaTowar SET tcf_JakPrzySp = 0, tcf_VatIdZakupu = " + nStawkaZakupu.ToString()
            + " , tcf_VatIdSprzedazy = " + nStawkaSprzedazy.ToString() + " WHERE tcf_IdTowar IN " + strIdsTowar + " AND tcf_IdPrzeceny = " + m_nIdPrzeceny.ToString();
        } else { // VAT ZAKUPU taki jak SPRZEDAŻY
          strCommand = "UPDATE twsf_PrzecenaTowar SET tcf_JakPrzySp = 1, tcf_VatIdZakupu = " + nStawkaSprzedazy.ToString()
            + " , tcf_VatIdSprzedazy = " + nStawkaSprzedazy.ToString() + " WHERE tcf_IdTowar IN " + strIdsTowar + " AND tcf_IdPrzeceny = " + m_nIdPrzeceny.ToString();
        }

        // The VAT ids must be written before the price update, because its subqueries read the new
        // tcf_VatIdSprzedazy.
        if( !Telvotia.DBUtils.Sql.ExecuteCommand( strCommand,_sqlConn ) ) {
          return false;
        }

        string strUpdateNetto = "";
        bool bMarza = false;
        string strUpdateMarza = "UPDATE twsf_PrzecenaTowar SET ";

        strUpdateNetto = "UPDATE twsf_PrzecenaTowar SET ";
        foreach( DataGridViewRow r in gridCen.Rows) {
          int nNr = (int)r.Cells["Nr"].Value;
          // Przeliczanie 0 keeps net and derives gross: net 100 at rate 23 gives ROUND(100 +
          // 2300/100, 2) = 123. Value 1 keeps gross and derives net: 123 gives
          // ROUND(100*123/(100+23), 2) = 100.
          if( (int)r.Cells["Przeliczanie"].Value == 0) {
            strUpdateNetto += "tcf_CenaBrutto" + nNr.ToString()+" =  ROUND(tcf_CenaNetto"+nNr.ToString()
              +" +  (SELECT (tcf_CenaNetto"+nNr.ToString()+"  *vat_Stawka)/100       FROM sl_StawkaVat WHERE vat_Id = tcf_VatIdSprzedazy" +" ),2), \n";
          } else {
            // Only slots whose net changes need profit figures recomputed, so this flag decides
            // whether the third statement runs.
            bMarza = true;
            strUpdateNetto += "tcf_CenaNetto" + nNr.ToString() + " =  ROUND(100* tcf_CenaBrutto"+nNr.ToString()+" /  (100 + (SELECT vat_Stawka"
              + "       FROM sl_StawkaVat WHERE vat_Id = tcf_VatIdSprzedazy" +" )),2), \n";

            // With net 120 and base net tcf_CenaNetto0 100, profit is 20, margin is 100*20/120 =
            // 16.67 and markup is 100*20/100 = 20. NULLIF/ISNULL divides by 1 when the denominator
            // is 0.
            strUpdateMarza += "tcf_Zysk"+nNr.ToString()+" \t\t= ROUND(tcf_CenaNetto"+nNr.ToString()+"-tcf_CenaNetto0,2),  \n"
              +"tcf_Marza"+nNr.ToString()+"\t\t= ROUND((100*(tcf_CenaNetto"+nNr.ToString()+"-tcf_CenaNetto0))/ISNULL(NULLIF(tcf_CenaNetto"+nNr.ToString()+",0),1),2), \n"
              +"tcf_Narzut"+nNr.ToString()+"\t\t= ROUND((100*(tcf_CenaNetto"+nNr.ToString()+"-tcf_CenaNetto0))/ISNULL(NULLIF(tcf_CenaNetto0,0),1),2),  ";
          }
        }
        // Drops the trailing comma, space and newline left by the last net/gross fragment.
        strUpdateNetto =strUpdateNetto.Substring(0,strUpdateNetto.Length -3);
        strUpdateNetto += " WHERE tcf_IdTowar IN " +strIdsTowar + " AND tcf_IdPrzeceny = " + m_nIdPrzeceny.ToString();

        // Each margin fragment ends with a comma and two spaces, which these three characters
        // remove.
        strUpdateMarza = strUpdateMarza.Substring(0,strUpdateMarza.Length -3);
        strUpdateMarza += " WHERE tcf_IdTowar IN " + strIdsTowar + " AND tcf_IdPrzeceny = " + m_nIdPrzeceny.ToString();

        // With no grid rows, both SET lists are empty after truncation, so the statement is
        // skipped. The margin update runs after this one, so it sees the recomputed net prices.
        if( gridCen.Rows.Count > 0 && !Sql.ExecuteCommand( strUpdateNetto,_sqlConn ) ) {
          return false;
        }
        if( bMarza && !Sql.ExecuteCommand( strUpdateMarza,_sqlConn ) ) {
          return false;
        }

      } catch(Exception ex) {
        // Any exception is appended to Errors.txt, the file named in the warning that
        // button2_Click shows.
        TworLog.getInstance().SimpleWriteToLogAppend( "Błąd zmiany stawek VAT: " + ex.Message, "Errors.txt", TworLog.LOG_ERROR, true );
        return false;
      }
      return true;
    }

    private void UstawPozycjeWCombosach() {
      // Preselects the sales rate whose vat_Stawka is 23, or id 1 if no such row exists. Each grid
      // row starts with purchase rate 0 and "netto bez zmian".
      object objId = Sql.GetValueFromQuery( "SELECT vat_Id from sl_StawkaVAT where vat_Stawka = 23",_sqlConn );
      if( objId == null ) {
        objId = 1;
      }
      cbVatSprzDst.SelectValue( objId );
      foreach( DataGridViewRow r in gridCen.Rows) {
        r.Cells["VatSp"].Value =objId;
        r.Cells["VatZak"].Value =0;
        r.Cells["Przeliczanie"].Value = 0;

      }
    }
    private void FillGrid() {
      string strQuery = "select 1 As Nr,twp_NazwaCeny1 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny1 <> '' UNION ALL "+
    "select 2 As Nr,twp_NazwaCeny2  As Cena FROM  tw_Parametr WHERE twp_NazwaCeny2 <> '' UNION ALL "+
   "select 3 As Nr,twp_NazwaCeny3 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny3 <> '' UNION ALL "+
   "select 4 As Nr,twp_NazwaCeny4 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny4 <> '' UNION ALL "+
   "select 5 As Nr,twp_NazwaCeny5 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny5 <> '' UNION ALL "+
   "select 6 As Nr,twp_NazwaCeny6 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny6 <> '' UNION ALL "+
   "select 7 As Nr,twp_NazwaCeny7 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny7 <> '' UNION ALL "+
   "select 8 As Nr,twp_NazwaCeny8 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny8 <> '' UNION ALL "+
   "select 9 As Nr,twp_NazwaCeny9 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny9 <> '' UNION ALL "+
   "select 10 As Nr,twp_NazwaCeny10 As Cena FROM  tw_Parametr WHERE twp_NazwaCeny10 <> '' ";

      // The returned table supplies the Nr and Cena columns. The designer's combo columns stay
      // unbound, so their cell values are set in code.
      DataTable t = Sql.TableFromQuery( strQuery,_sqlConn );
      gridCen.DataSource = t;

      gridCen.Columns["Nr"].Visible = false;
      gridCen.Columns["Cena"].DisplayIndex = 0;
      gridCen.Columns["Cena"].ReadOnly = true;
      foreach(DataGridViewColumn c in gridCen.Columns) {
        c.SortMode = DataGridViewColumnSortMode.NotSortable;
      }
      UstawPozycjeWCombosach();


      {
        // Both options use ControlItem with Value as the stored cell value. AktualizujTowary casts
        // that value to int and compares it with 0.
        DataGridViewComboBoxColumn c = (DataGridViewComboBoxColumn)gridCen.Columns["Przeliczanie"];
        {
          ControlItem item = new ControlItem();
          item.Caption = "netto bez zmian";
          item.Value = 0;
          c.Items.Add( item );
          c.DisplayMember = "Caption";
          c.ValueMember = "Value";
        }
        {
          ControlItem item = new ControlItem();
          item.Caption = "brutto bez zmian";
          item.Value = 1;
          c.Items.Add( item );
          c.DisplayMember = "Caption";
          c.ValueMember = "Value";
        }
      }

    }
    private void ZbiorczaZmianastawkaVATForm_Load( object sender, EventArgs e ) {
      // The connection must be set before FillWithQuery loads the rate lists.
      cbVatSprzDst.SetConnection( _sqlConn );
      cbVatZakDst.SetConnection( _sqlConn );
      cbRodzajCeny.AddItem( "Netto bez zmian",0 );
      cbRodzajCeny.AddItem( "Brutto bez zmian",1 );
      cbRodzajCeny.SelectedIndex = 0;
      cbVatSprzDst.FillWithQuery( "SELECT vat_Id,vat_Symbol from sl_StawkaVAT","vat_Id","vat_Symbol","","" );
      cbVatZakDst.FillWithQuery( "SELECT vat_Id,vat_Symbol from sl_StawkaVAT","vat_Id","vat_Symbol","","" );
      // This entry is added after the query fill and is selected by default, so purchase VAT
      // follows sales VAT unless the user changes it.
      cbVatZakDst.AddItem( "tak jak przy sprzedaży",0 );
      cbVatZakDst.SelectValue( 0 );

      FillGrid();
    }

    private void EnableControls() {
    }

    private void button1_Click( object sender, EventArgs e ) {
      Close();
    }
  }
}
