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

        /// <summary>
        /// The vehicle's plate, as the trip screen names it (the vehicle code).
        /// </summary>
        [Ignore]
        public string placa { get { return codigo; } set { codigo = value; } }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        [Column("MODELO")]
        public string Modelo { get; set; }

        [Column("PLACA")]
        public string Placa { get; set; }

        public override string ToString() => descricao;
    }
}
