namespace CRM.Entidades.entidades
{
    public class DetalheFormulaPorLinhaProduto
    {
        public string IndexFilial { get; set; }
        public string IndexFormula { get; set; }
        public string LinhaProduto { get; set; }
        public decimal Valor { get; set; }
    }
}
