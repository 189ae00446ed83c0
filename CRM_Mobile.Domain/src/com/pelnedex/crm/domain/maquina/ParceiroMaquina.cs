using System;
using SQLite;

namespace com.pelnedex.crm.domain.maquina
{
    /// <summary>
    /// Link of a machine to a partner (and place) for a period; MotivoBaixa says why it ended.
    /// </summary>
    [Table("PARCEIROMAQUINA")]
    public class ParceiroMaquina
    {
        [PrimaryKey, Column("IDPARCEIROMAQUINA")]
        public long IDParceiroMaquina { get; set; }

        [Column("IDPARCEIRO")]
        public long? IDParceiro { get; set; }

        [Column("IDMAQUINA")]
        public long? IDMaquina { get; set; }

        [Column("IDLOCAL")]
        public long? IDLocal { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? DataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? DataFimVigencia { get; set; }

        [Column("MOTIVOBAIXA")]
        public string MotivoBaixa { get; set; }

        [Ignore]
        public bool novo { get; set; }

        [Ignore]
        public bool alterado { get; set; }

        [Ignore]
        public bool excluido { get; set; }

        [Ignore]
        public bool transferido { get; set; }
            /// <summary>
        /// The link is in force today: started (or no start) and not ended (or no end).
        /// </summary>
        [Ignore]
        public bool Vigente
        {
            get
            {
                DateTime hoje = CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual.Date;
                return (DataInicioVigencia == null || DataInicioVigencia.Value.Date <= hoje)
                    && (DataFimVigencia == null || DataFimVigencia.Value.Date >= hoje);
            }
        }
    }
}
