using System;
using SQLite;

namespace com.pelnedex.crm.domain.atendimento
{
    /// <summary>
    /// Visit whose agenda alert is due, with its partner and place.
    /// </summary>
    public class ConfigAtendimentoAlertaAgenda
    {
        [Column("IDATENDIMENTO")]
        public long? IdAtendimento { get; set; }

        [Column("IDPARCEIRO")]
        public long? IdParceiro { get; set; }

        [Column("PARCEIRO")]
        public string Parceiro { get; set; }

        [Column("IDLOCAL")]
        public long? IdLocal { get; set; }

        [Column("LOCAL")]
        public string Local { get; set; }

        [Column("ENDERECO")]
        public string Endereco { get; set; }

        [Column("IDFILIAL")]
        public long? IdFilial { get; set; }

        [Column("FILIAL")]
        public string Filial { get; set; }

        [Column("DATAINICIO")]
        public DateTime? DataInicio { get; set; }

        [Column("HORARIOINICIO")]
        public string HorarioInicio { get; set; }

        [Column("VALORPARAMETRO")]
        public string ValorParametro { get; set; }
    }
}
