using SQLite;

namespace com.pelnedex.crm.domain.viagem
{
    /// <summary>
    /// Approver of a trip request and the approval step it answers for.
    /// </summary>
    public class TipoDeAprovador
    {
        [Column("IDTIPODEAPROVADOR")]
        public long? IdTipoDeAprovador { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("IDUSUARIO")]
        public long? IdUsuario { get; set; }

        /// <summary>
        /// The ids under the names the trip approval screen uses.
        /// </summary>
        [SQLite.Ignore]
        public long IDTipoDeAprovador { get { return IdTipoDeAprovador ?? 0; } set { IdTipoDeAprovador = value; } }

        [SQLite.Ignore]
        public long IDUsuario { get { return IdUsuario ?? 0; } set { IdUsuario = value; } }

        [Column("NOME")]
        public string Nome { get; set; }

        [Column("IDAPROVACAODEVIAGEM")]
        public long? IdAprovacaoDeViagem { get; set; }
    }
}
