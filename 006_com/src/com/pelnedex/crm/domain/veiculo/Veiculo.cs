using SQLite;

namespace com.pelnedex.crm.domain.veiculo
{
    /// <summary>
    /// Vehicle used on trips.
    /// </summary>
    [Table("VEICULO")]
    public class Veiculo
    {
        [PrimaryKey, Column("IDVEICULO")]
        public long idVeiculo { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("MODELO")]
        public string Modelo { get; set; }

        [Column("PLACA")]
        public string Placa { get; set; }
    }
}
