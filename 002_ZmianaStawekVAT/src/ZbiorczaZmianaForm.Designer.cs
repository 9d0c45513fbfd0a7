namespace ZmianaStawekVAT
{
    partial class ZbiorczaZmianaForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.chSymbolDostawcy = new System.Windows.Forms.CheckBox();
            this.chNazwa = new System.Windows.Forms.CheckBox();
            this.chOpis = new System.Windows.Forms.CheckBox();
            this.chJM = new System.Windows.Forms.CheckBox();
            this.chKodKreskowy = new System.Windows.Forms.CheckBox();
            this.chStanMinimalny = new System.Windows.Forms.CheckBox();
            this.chPodstawowyDostawca = new System.Windows.Forms.CheckBox();
            this.chSredniCzasDostawy = new System.Windows.Forms.CheckBox();
            this.chSklepInternetowy = new System.Windows.Forms.CheckBox();
            this.chSerwisAukcyjny = new System.Windows.Forms.CheckBox();
            this.chSprzedazMobilna = new System.Windows.Forms.CheckBox();
            this.chProducent = new System.Windows.Forms.CheckBox();
            this.chPKWIU = new System.Windows.Forms.CheckBox();
            this.txtNazwa = new Telvotia.Controls.TworTextBox();
            this.txtSymbolDostawcy = new Telvotia.Controls.TworTextBox();
            this.txtOpis = new Telvotia.Controls.TworTextBox();
            this.txtJM = new Telvotia.Controls.TworTextBox();
            this.txtKodKreskowy = new Telvotia.Controls.TworTextBox();
            this.txtStanMinimalny = new Telvotia.Controls.TworTextBox();
            this.cbPodstawowyDostawca = new Telvotia.Controls.TworDBComboBox();
            this.txtSredniCzasDostawy = new Telvotia.Controls.TworTextBox();
            this.cbSklepInternetowy = new Telvotia.Controls.TworCombobox();
            this.cbSerwisAukcyjny = new Telvotia.Controls.TworCombobox();
            this.cbSprzedazMobilna = new Telvotia.Controls.TworCombobox();
            this.cbProducent = new Telvotia.Controls.TworDBComboBox();
            this.txtPKWIU = new Telvotia.Controls.TworTextBox();
            this.chGrupa = new System.Windows.Forms.CheckBox();
            this.cbGrupa = new Telvotia.Controls.GrupaTwComboBox();
            this.chCechaDodaj = new System.Windows.Forms.CheckBox();
            this.chUsunCeche = new System.Windows.Forms.CheckBox();
            this.cbCechaDodaj = new Telvotia.Controls.CechaTwComboBox();
            this.cbCechaUsun = new Telvotia.Controls.CechaTwComboBox();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button1.Location = new System.Drawing.Point(481, 424);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 33;
            this.button1.Text = "Anuluj";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button2.Location = new System.Drawing.Point(400, 424);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 32;
            this.button2.Text = "OK";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // chSymbolDostawcy
            // 
            this.chSymbolDostawcy.AutoSize = true;
            this.chSymbolDostawcy.Location = new System.Drawing.Point(12, 35);
            this.chSymbolDostawcy.Name = "chSymbolDostawcy";
            this.chSymbolDostawcy.Size = new System.Drawing.Size(111, 17);
            this.chSymbolDostawcy.TabIndex = 2;
            this.chSymbolDostawcy.Text = "Symbol dostawcy:";
            this.chSymbolDostawcy.UseVisualStyleBackColor = true;
            this.chSymbolDostawcy.CheckedChanged += new System.EventHandler(this.chSymbolDostawcy_CheckedChanged);
            // 
            // chNazwa
            // 
            this.chNazwa.AutoSize = true;
            this.chNazwa.Location = new System.Drawing.Point(12, 12);
            this.chNazwa.Name = "chNazwa";
            this.chNazwa.Size = new System.Drawing.Size(62, 17);
            this.chNazwa.TabIndex = 0;
            this.chNazwa.Text = "Nazwa:";
            this.chNazwa.UseVisualStyleBackColor = true;
            this.chNazwa.CheckedChanged += new System.EventHandler(this.chNazwa_CheckedChanged);
            // 
            // chOpis
            // 
            this.chOpis.AutoSize = true;
            this.chOpis.Location = new System.Drawing.Point(12, 58);
            this.chOpis.Name = "chOpis";
            this.chOpis.Size = new System.Drawing.Size(50, 17);
            this.chOpis.TabIndex = 4;
            this.chOpis.Text = "Opis:";
            this.chOpis.UseVisualStyleBackColor = true;
            this.chOpis.CheckedChanged += new System.EventHandler(this.chOpis_CheckedChanged);
            // 
            // chJM
            // 
            this.chJM.AutoSize = true;
            this.chJM.Location = new System.Drawing.Point(12, 118);
            this.chJM.Name = "chJM";
            this.chJM.Size = new System.Drawing.Size(166, 17);
            this.chJM.TabIndex = 6;
            this.chJM.Text = "Podstawowa jednostka miary:";
            this.chJM.UseVisualStyleBackColor = true;
            this.chJM.CheckedChanged += new System.EventHandler(this.chJM_CheckedChanged);
            // 
            // chKodKreskowy
            // 
            this.chKodKreskowy.AutoSize = true;
            this.chKodKreskowy.Location = new System.Drawing.Point(12, 141);
            this.chKodKreskowy.Name = "chKodKreskowy";
            this.chKodKreskowy.Size = new System.Drawing.Size(158, 17);
            this.chKodKreskowy.TabIndex = 8;
            this.chKodKreskowy.Text = "Podstawowy kod kreskowy:";
            this.chKodKreskowy.UseVisualStyleBackColor = true;
            this.chKodKreskowy.CheckedChanged += new System.EventHandler(this.chKodKreskowy_CheckedChanged);
            // 
            // chStanMinimalny
            // 
            this.chStanMinimalny.AutoSize = true;
            this.chStanMinimalny.Location = new System.Drawing.Point(12, 164);
            this.chStanMinimalny.Name = "chStanMinimalny";
            this.chStanMinimalny.Size = new System.Drawing.Size(99, 17);
            this.chStanMinimalny.TabIndex = 10;
            this.chStanMinimalny.Text = "Stan minimalny:";
            this.chStanMinimalny.UseVisualStyleBackColor = true;
            this.chStanMinimalny.CheckedChanged += new System.EventHandler(this.chStanMinimalny_CheckedChanged);
            // 
            // chPodstawowyDostawca
            // 
            this.chPodstawowyDostawca.AutoSize = true;
            this.chPodstawowyDostawca.Location = new System.Drawing.Point(12, 187);
            this.chPodstawowyDostawca.Name = "chPodstawowyDostawca";
            this.chPodstawowyDostawca.Size = new System.Drawing.Size(138, 17);
            this.chPodstawowyDostawca.TabIndex = 12;
            this.chPodstawowyDostawca.Text = "Podstawowy dostawca:";
            this.chPodstawowyDostawca.UseVisualStyleBackColor = true;
            this.chPodstawowyDostawca.CheckedChanged += new System.EventHandler(this.chPodstawowyDostawca_CheckedChanged);
            // 
            // chSredniCzasDostawy
            // 
            this.chSredniCzasDostawy.AutoSize = true;
            this.chSredniCzasDostawy.Location = new System.Drawing.Point(12, 210);
            this.chSredniCzasDostawy.Name = "chSredniCzasDostawy";
            this.chSredniCzasDostawy.Size = new System.Drawing.Size(126, 17);
            this.chSredniCzasDostawy.TabIndex = 14;
            this.chSredniCzasDostawy.Text = "Średni czas dostawy:";
            this.chSredniCzasDostawy.UseVisualStyleBackColor = true;
            this.chSredniCzasDostawy.CheckedChanged += new System.EventHandler(this.chSredniCzasDostawy_CheckedChanged);
            // 
            // chSklepInternetowy
            // 
            this.chSklepInternetowy.AutoSize = true;
            this.chSklepInternetowy.Location = new System.Drawing.Point(12, 233);
            this.chSklepInternetowy.Name = "chSklepInternetowy";
            this.chSklepInternetowy.Size = new System.Drawing.Size(185, 17);
            this.chSklepInternetowy.TabIndex = 16;
            this.chSklepInternetowy.Text = "Pozycja do sklepu internetowego:";
            this.chSklepInternetowy.UseVisualStyleBackColor = true;
            this.chSklepInternetowy.CheckedChanged += new System.EventHandler(this.chSklepInternetowy_CheckedChanged);
            // 
            // chSerwisAukcyjny
            // 
            this.chSerwisAukcyjny.AutoSize = true;
            this.chSerwisAukcyjny.Location = new System.Drawing.Point(12, 256);
            this.chSerwisAukcyjny.Name = "chSerwisAukcyjny";
            this.chSerwisAukcyjny.Size = new System.Drawing.Size(177, 17);
            this.chSerwisAukcyjny.TabIndex = 18;
            this.chSerwisAukcyjny.Text = "Pozycja do serwisu aukcyjnego:";
            this.chSerwisAukcyjny.UseVisualStyleBackColor = true;
            this.chSerwisAukcyjny.CheckedChanged += new System.EventHandler(this.chSerwisAukcyjny_CheckedChanged);
            // 
            // chSprzedazMobilna
            // 
            this.chSprzedazMobilna.AutoSize = true;
            this.chSprzedazMobilna.Location = new System.Drawing.Point(12, 279);
            this.chSprzedazMobilna.Name = "chSprzedazMobilna";
            this.chSprzedazMobilna.Size = new System.Drawing.Size(172, 17);
            this.chSprzedazMobilna.TabIndex = 20;
            this.chSprzedazMobilna.Text = "Pozycja do sprzedaży mobilnej:";
            this.chSprzedazMobilna.UseVisualStyleBackColor = true;
            this.chSprzedazMobilna.CheckedChanged += new System.EventHandler(this.chSprzedazMobilna_CheckedChanged);
            // 
            // chProducent
            // 
            this.chProducent.AutoSize = true;
            this.chProducent.Location = new System.Drawing.Point(12, 302);
            this.chProducent.Name = "chProducent";
            this.chProducent.Size = new System.Drawing.Size(78, 17);
            this.chProducent.TabIndex = 22;
            this.chProducent.Text = "Producent:";
            this.chProducent.UseVisualStyleBackColor = true;
            this.chProducent.CheckedChanged += new System.EventHandler(this.chProducent_CheckedChanged);
            // 
            // chPKWIU
            // 
            this.chPKWIU.AutoSize = true;
            this.chPKWIU.Location = new System.Drawing.Point(12, 325);
            this.chPKWIU.Name = "chPKWIU";
            this.chPKWIU.Size = new System.Drawing.Size(64, 17);
            this.chPKWIU.TabIndex = 24;
            this.chPKWIU.Text = "PKWiU:";
            this.chPKWIU.UseVisualStyleBackColor = true;
            this.chPKWIU.CheckedChanged += new System.EventHandler(this.chPKWIU_CheckedChanged);
            // 
            // txtNazwa
            // 
            this.txtNazwa.Location = new System.Drawing.Point(212, 9);
            this.txtNazwa.Name = "txtNazwa";
            this.txtNazwa.Size = new System.Drawing.Size(338, 20);
            this.txtNazwa.TabIndex = 1;
            // 
            // txtSymbolDostawcy
            // 
            this.txtSymbolDostawcy.Location = new System.Drawing.Point(212, 32);
            this.txtSymbolDostawcy.Name = "txtSymbolDostawcy";
            this.txtSymbolDostawcy.Size = new System.Drawing.Size(338, 20);
            this.txtSymbolDostawcy.TabIndex = 3;
            // 
            // txtOpis
            // 
            this.txtOpis.Location = new System.Drawing.Point(212, 55);
            this.txtOpis.Multiline = true;
            this.txtOpis.Name = "txtOpis";
            this.txtOpis.Size = new System.Drawing.Size(338, 55);
            this.txtOpis.TabIndex = 5;
            // 
            // txtJM
            // 
            this.txtJM.Location = new System.Drawing.Point(212, 115);
            this.txtJM.Name = "txtJM";
            this.txtJM.Size = new System.Drawing.Size(100, 20);
            this.txtJM.TabIndex = 7;
            // 
            // txtKodKreskowy
            // 
            this.txtKodKreskowy.Location = new System.Drawing.Point(212, 139);
            this.txtKodKreskowy.Name = "txtKodKreskowy";
            this.txtKodKreskowy.Size = new System.Drawing.Size(338, 20);
            this.txtKodKreskowy.TabIndex = 9;
            // 
            // txtStanMinimalny
            // 
            this.txtStanMinimalny.Location = new System.Drawing.Point(212, 162);
            this.txtStanMinimalny.Name = "txtStanMinimalny";
            this.txtStanMinimalny.Size = new System.Drawing.Size(100, 20);
            this.txtStanMinimalny.TabIndex = 11;
            // 
            // cbPodstawowyDostawca
            // 
            this.cbPodstawowyDostawca.DisplayMember = "Caption";
            this.cbPodstawowyDostawca.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPodstawowyDostawca.FormattingEnabled = true;
            this.cbPodstawowyDostawca.Location = new System.Drawing.Point(212, 185);
            this.cbPodstawowyDostawca.Name = "cbPodstawowyDostawca";
            this.cbPodstawowyDostawca.Size = new System.Drawing.Size(338, 21);
            this.cbPodstawowyDostawca.TabIndex = 13;
            // 
            // txtSredniCzasDostawy
            // 
            this.txtSredniCzasDostawy.Location = new System.Drawing.Point(212, 210);
            this.txtSredniCzasDostawy.Name = "txtSredniCzasDostawy";
            this.txtSredniCzasDostawy.Size = new System.Drawing.Size(100, 20);
            this.txtSredniCzasDostawy.TabIndex = 15;
            // 
            // cbSklepInternetowy
            // 
            this.cbSklepInternetowy.DisplayMember = "Caption";
            this.cbSklepInternetowy.FormattingEnabled = true;
            this.cbSklepInternetowy.Location = new System.Drawing.Point(212, 233);
            this.cbSklepInternetowy.Name = "cbSklepInternetowy";
            this.cbSklepInternetowy.Size = new System.Drawing.Size(58, 21);
            this.cbSklepInternetowy.TabIndex = 17;
            // 
            // cbSerwisAukcyjny
            // 
            this.cbSerwisAukcyjny.DisplayMember = "Caption";
            this.cbSerwisAukcyjny.FormattingEnabled = true;
            this.cbSerwisAukcyjny.Location = new System.Drawing.Point(212, 256);
            this.cbSerwisAukcyjny.Name = "cbSerwisAukcyjny";
            this.cbSerwisAukcyjny.Size = new System.Drawing.Size(58, 21);
            this.cbSerwisAukcyjny.TabIndex = 19;
            // 
            // cbSprzedazMobilna
            // 
            this.cbSprzedazMobilna.DisplayMember = "Caption";
            this.cbSprzedazMobilna.FormattingEnabled = true;
            this.cbSprzedazMobilna.Location = new System.Drawing.Point(212, 279);
            this.cbSprzedazMobilna.Name = "cbSprzedazMobilna";
            this.cbSprzedazMobilna.Size = new System.Drawing.Size(58, 21);
            this.cbSprzedazMobilna.TabIndex = 21;
            // 
            // cbProducent
            // 
            this.cbProducent.DisplayMember = "Caption";
            this.cbProducent.FormattingEnabled = true;
            this.cbProducent.Location = new System.Drawing.Point(212, 302);
            this.cbProducent.Name = "cbProducent";
            this.cbProducent.Size = new System.Drawing.Size(338, 21);
            this.cbProducent.TabIndex = 23;
            // 
            // txtPKWIU
            // 
            this.txtPKWIU.Location = new System.Drawing.Point(212, 325);
            this.txtPKWIU.Name = "txtPKWIU";
            this.txtPKWIU.Size = new System.Drawing.Size(223, 20);
            this.txtPKWIU.TabIndex = 25;
            // 
            // chGrupa
            // 
            this.chGrupa.AutoSize = true;
            this.chGrupa.Location = new System.Drawing.Point(12, 348);
            this.chGrupa.Name = "chGrupa";
            this.chGrupa.Size = new System.Drawing.Size(58, 17);
            this.chGrupa.TabIndex = 26;
            this.chGrupa.Text = "Grupa:";
            this.chGrupa.UseVisualStyleBackColor = true;
            this.chGrupa.CheckedChanged += new System.EventHandler(this.chGrupa_CheckedChanged);
            // 
            // cbGrupa
            // 
            this.cbGrupa.DisplayMember = "Caption";
            this.cbGrupa.FormattingEnabled = true;
            this.cbGrupa.Location = new System.Drawing.Point(212, 348);
            this.cbGrupa.Name = "cbGrupa";
            this.cbGrupa.Size = new System.Drawing.Size(223, 21);
            this.cbGrupa.TabIndex = 27;
            // 
            // chCechaDodaj
            // 
            this.chCechaDodaj.AutoSize = true;
            this.chCechaDodaj.Location = new System.Drawing.Point(12, 372);
            this.chCechaDodaj.Name = "chCechaDodaj";
            this.chCechaDodaj.Size = new System.Drawing.Size(90, 17);
            this.chCechaDodaj.TabIndex = 28;
            this.chCechaDodaj.Text = "Dodaj cechę:";
            this.chCechaDodaj.UseVisualStyleBackColor = true;
            this.chCechaDodaj.CheckedChanged += new System.EventHandler(this.chCechaDodaj_CheckedChanged);
            // 
            // chUsunCeche
            // 
            this.chUsunCeche.AutoSize = true;
            this.chUsunCeche.Location = new System.Drawing.Point(12, 395);
            this.chUsunCeche.Name = "chUsunCeche";
            this.chUsunCeche.Size = new System.Drawing.Size(87, 17);
            this.chUsunCeche.TabIndex = 30;
            this.chUsunCeche.Text = "Usuń cechę:";
            this.chUsunCeche.UseVisualStyleBackColor = true;
            this.chUsunCeche.CheckedChanged += new System.EventHandler(this.chUsunCeche_CheckedChanged);
            // 
            // cbCechaDodaj
            // 
            this.cbCechaDodaj.DisplayMember = "Caption";
            this.cbCechaDodaj.FormattingEnabled = true;
            this.cbCechaDodaj.Location = new System.Drawing.Point(212, 372);
            this.cbCechaDodaj.Name = "cbCechaDodaj";
            this.cbCechaDodaj.Size = new System.Drawing.Size(223, 21);
            this.cbCechaDodaj.TabIndex = 29;
            // 
            // cbCechaUsun
            // 
            this.cbCechaUsun.DisplayMember = "Caption";
            this.cbCechaUsun.FormattingEnabled = true;
            this.cbCechaUsun.Location = new System.Drawing.Point(212, 397);
            this.cbCechaUsun.Name = "cbCechaUsun";
            this.cbCechaUsun.Size = new System.Drawing.Size(223, 21);
            this.cbCechaUsun.TabIndex = 31;
            // 
            // ZbiorczaZmianaForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(568, 459);
            this.Controls.Add(this.cbCechaUsun);
            this.Controls.Add(this.cbCechaDodaj);
            this.Controls.Add(this.chUsunCeche);
            this.Controls.Add(this.chCechaDodaj);
            this.Controls.Add(this.cbGrupa);
            this.Controls.Add(this.chGrupa);
            this.Controls.Add(this.txtPKWIU);
            this.Controls.Add(this.cbProducent);
            this.Controls.Add(this.cbSprzedazMobilna);
            this.Controls.Add(this.cbSerwisAukcyjny);
            this.Controls.Add(this.cbSklepInternetowy);
            this.Controls.Add(this.txtSredniCzasDostawy);
            this.Controls.Add(this.cbPodstawowyDostawca);
            this.Controls.Add(this.txtStanMinimalny);
            this.Controls.Add(this.txtKodKreskowy);
            this.Controls.Add(this.txtJM);
            this.Controls.Add(this.txtOpis);
            this.Controls.Add(this.txtSymbolDostawcy);
            this.Controls.Add(this.txtNazwa);
            this.Controls.Add(this.chPKWIU);
            this.Controls.Add(this.chProducent);
            this.Controls.Add(this.chSprzedazMobilna);
            this.Controls.Add(this.chSerwisAukcyjny);
            this.Controls.Add(this.chSklepInternetowy);
            this.Controls.Add(this.chSredniCzasDostawy);
            this.Controls.Add(this.chPodstawowyDostawca);
            this.Controls.Add(this.chStanMinimalny);
            this.Controls.Add(this.chKodKreskowy);
            this.Controls.Add(this.chJM);
            this.Controls.Add(this.chOpis);
            this.Controls.Add(this.chNazwa);
            this.Controls.Add(this.chSymbolDostawcy);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Name = "ZbiorczaZmianaForm";
            this.Text = "Zbiorcza zmiana - dane podstawowe";
            this.Load += new System.EventHandler(this.ZbiorczaZmianaForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.CheckBox chSymbolDostawcy;
        private System.Windows.Forms.CheckBox chNazwa;
        private System.Windows.Forms.CheckBox chOpis;
        private System.Windows.Forms.CheckBox chJM;
        private System.Windows.Forms.CheckBox chKodKreskowy;
        private System.Windows.Forms.CheckBox chStanMinimalny;
        private System.Windows.Forms.CheckBox chPodstawowyDostawca;
        private System.Windows.Forms.CheckBox chSredniCzasDostawy;
        private System.Windows.Forms.CheckBox chSklepInternetowy;
        private System.Windows.Forms.CheckBox chSerwisAukcyjny;
        private System.Windows.Forms.CheckBox chSprzedazMobilna;
        private System.Windows.Forms.CheckBox chProducent;
        private System.Windows.Forms.CheckBox chPKWIU;
        private Telvotia.Controls.TworTextBox txtNazwa;
        private Telvotia.Controls.TworTextBox txtSymbolDostawcy;
        private Telvotia.Controls.TworTextBox txtOpis;
        private Telvotia.Controls.TworTextBox txtJM;
        private Telvotia.Controls.TworTextBox txtKodKreskowy;
        private Telvotia.Controls.TworTextBox txtStanMinimalny;
        private Telvotia.Controls.TworDBComboBox cbPodstawowyDostawca;
        private Telvotia.Controls.TworTextBox txtSredniCzasDostawy;
        private Telvotia.Controls.TworCombobox cbSklepInternetowy;
        private Telvotia.Controls.TworCombobox cbSerwisAukcyjny;
        private Telvotia.Controls.TworCombobox cbSprzedazMobilna;
        private Telvotia.Controls.TworDBComboBox cbProducent;
        private Telvotia.Controls.TworTextBox txtPKWIU;
        private System.Windows.Forms.CheckBox chGrupa;
        private Telvotia.Controls.GrupaTwComboBox cbGrupa;
        private System.Windows.Forms.CheckBox chCechaDodaj;
        private System.Windows.Forms.CheckBox chUsunCeche;
        private Telvotia.Controls.CechaTwComboBox cbCechaDodaj;
        private Telvotia.Controls.CechaTwComboBox cbCechaUsun;
    }
}
