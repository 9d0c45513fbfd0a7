// Zastępnik (stand-in) biblioteki Microsoft ADO (ADODB, COM): Connection z ConnectionString oraz Recordset
// trzymany w pamięci (Fields, Open, AddNew, EOF, MoveNext, CursorLocation) – tylko to, czego używa Telvotia.DBUtils.Sql.
using System.Collections;
using System.Collections.Generic;

namespace ADODB
{
    public enum DataTypeEnum
    {
        adBoolean, adUnsignedTinyInt, adChar, adWChar, adVarChar, adVarWChar, adDBTimeStamp, adDBDate, adCurrency, adNumeric,
        adDouble, adSmallInt, adInteger, adBigInt, adTinyInt, adSingle, adUnsignedSmallInt, adUnsignedInt, adUnsignedBigInt, adBinary
    }

    public enum FieldAttributeEnum { adFldUnspecified, adFldIsNullable }
    public enum CursorLocationEnum { adUseServer, adUseClient }
    public enum CursorTypeEnum { adOpenForwardOnly, adOpenStatic }
    public enum LockTypeEnum { adLockReadOnly, adLockOptimistic }

    public class Connection
    {
        public string ConnectionString { get; set; } = "";
    }

    public class Field
    {
        private readonly Recordset m_rs;
        private readonly int m_nIndex;

        internal Field(Recordset rs, int nIndex, string strName, DataTypeEnum eType)
        {
            m_rs = rs;
            m_nIndex = nIndex;
            Name = strName;
            Type = eType;
        }

        public string Name { get; }
        public DataTypeEnum Type { get; }

        // Wartość pola w bieżącym rekordzie.
        public object Value
        {
            get { return m_rs.BiezacyRekord()[m_nIndex]; }
            set { m_rs.BiezacyRekord()[m_nIndex] = value; }
        }
    }

    public class Fields : IEnumerable
    {
        private readonly Recordset m_rs;
        private readonly List<Field> m_lista = new List<Field>();

        internal Fields(Recordset rs) { m_rs = rs; }

        public int Count { get { return m_lista.Count; } }

        public Field this[object index]
        {
            // A name that matches no field gives null here, where ADO raises an error.
            get { return index is string ? m_lista.Find(f => f.Name == (string)index) : m_lista[System.Convert.ToInt32(index)]; }
        }

        public void Append(string Name, DataTypeEnum Type, int DefinedSize, FieldAttributeEnum Attrib, object FieldValue)
        {
            // DefinedSize, Attrib and FieldValue are ignored here, while ADO applies them to the
            // new field.
            m_lista.Add(new Field(m_rs, m_lista.Count, Name, Type));
        }

        public IEnumerator GetEnumerator() { return m_lista.GetEnumerator(); }
    }

    public class Recordset
    {
        private readonly List<object[]> m_rekordy = new List<object[]>();
        private int m_nPozycja;

        public Recordset() { Fields = new Fields(this); }

        public Fields Fields { get; }
        public CursorLocationEnum CursorLocation { get; set; }
        public bool EOF { get { return m_nPozycja >= m_rekordy.Count; } }

        public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType, int Options)
        {
            // Every argument is ignored, and the recordset only rewinds to its first in-memory
            // record, while ADO runs Source against the connection.
            m_nPozycja = 0;
        }

        // Dopisuje pusty rekord i ustawia się na nim, jak ADO.
        public void AddNew(object FieldList, object Values)
        {
            m_rekordy.Add(new object[Fields.Count]);
            m_nPozycja = m_rekordy.Count - 1;
        }

        public void MoveNext() { m_nPozycja++; }

        internal object[] BiezacyRekord() { return m_rekordy[m_nPozycja]; }
    }
}
