/*
 * Holds a row shape with an ID, an integer code, a description and two nullable decimal values,
 * and has no behavior of its own.
 */
namespace com.pelnedex.crm.arquitetura.repository.atendimentoprodutor
{
    public class Item
    {
        public long id { get; set; }
        public decimal? valor { get; set; }
        public int codigo { get; set; }
        public string descricao { get; set; }
        public decimal? valorAux { get; set; }
    }
}
