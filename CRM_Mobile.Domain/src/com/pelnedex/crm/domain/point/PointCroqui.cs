/*
 * Plain coordinate point with no SQLite attributes; it mirrors PropriedadePonto, but ordem is
 * decimal and pontoInicio is bool there stored as string and int.
 */
namespace com.pelnedex.crm.domain.point
{
    public class PointCroqui
    {
        public long id { get; set; }
        public long idPropriedade { get; set; }
        public long idUnico { get; set; }
        public decimal ordem { get; set; }
        public bool pontoInicio { get; set; }
        public string latitude { get; set; }
        public string longitude { get; set; }
        public string altitude { get; set; }
        public string descricao { get; set; }
    }
}
