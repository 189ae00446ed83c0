namespace com.pelnedex.crm.adapters.cotacao.adapters
{
    public class ListaFreteMaster
    {
        public decimal Kg { get; set; }
        public long IdDe { get; set; }
        public string De { get; set; }
        public long IdPara { get; set; }
        public string Para { get; set; }
    }
}
