namespace com.pelnedex.crm.utils.componentes
{
    /// <summary>A value picked in a filter dialog: the filter it belongs to (Chave), the record's id and the text shown.</summary>
    public class ItemRetorno
    {
        public string Chave { get; set; }
        public long? Id { get; set; }
        public string Descricao { get; set; }

        public override string ToString() => Descricao;
    }
}
