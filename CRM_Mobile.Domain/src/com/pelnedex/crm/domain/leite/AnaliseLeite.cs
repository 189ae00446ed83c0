/*
 * Maps three milk-quality result sets. AnaliseLeite holds one sample analysis: its code, group and
 * site, its registration, collection and analysis dates, the lab measures and an approval flag.
 * QualidadeLeite holds one partner's name, address and the CCS and CBT values for one analysis
 * date. ResultadoAnalise holds a named numeric result with an optional reason id. None of the
 * three classes has methods, so any checks or totals on these values happen in other code.
 */
using CRM_Mobile.Domain;
using System;

namespace com.pelnedex.crm.domain.leite
{
    public class AnaliseLeite
    {
        /// <summary>
        /// Marked as primary key, so two analyses with the same IDAnalise cannot both be stored.
        /// </summary>
        [SQLite.PrimaryKey]
        [SQLite.Column("IDANALISE")]
        public long IDAnalise { get; set; }

        [SQLite.Column("CODIGO")]
        public string Codigo { get; set; }

        [SQLite.Column("IDGRUPOEMPRESARIAL")]
        public long IDGrupoEmpresarial { get; set; }

        [SQLite.Column("IDLOCAL")]
        public long? IDLocal { get; set; }

        [SQLite.Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [SQLite.Column("DATACOLETA")]
        public DateTime? DataColeta { get; set; }

        [SQLite.Column("DATAANALISE")]
        public DateTime? DataAnalise { get; set; }

        /// <summary>
        /// Every measure from here to Contagem is nullable, so a value the lab did not report stays
        /// null and does not read as 0.
        /// </summary>
        [SQLite.Column("VOLUME")]
        public decimal? Volume { get; set; }

        [SQLite.Column("GORDURA")]
        public decimal? Gordura { get; set; }

        [SQLite.Column("PROTEINA")]
        public decimal? Proteina { get; set; }

        [SQLite.Column("LACTOSE")]
        public decimal? Lactose { get; set; }

        [SQLite.Column("ESD")]
        public decimal? ESD { get; set; }

        [SQLite.Column("NUL")]
        public decimal? NUL { get; set; }

        [SQLite.Column("SOLIDOS")]
        public decimal? Solidos { get; set; }

        [SQLite.Column("CELULAS")]
        public decimal? Celulas { get; set; }

        [SQLite.Column("CONTAGEM")]
        public decimal? Contagem { get; set; }

        [SQLite.Column("APROVADO")]
        public bool Aprovado { get; set; }
        /// <summary>
        /// Has no column name of its own, unlike the lab fields above.
        /// </summary>
        public bool Media { get; set; }
    }

    /// <summary>
    /// Both CCS and CBT are nullable, so a partner row can have a date with either count missing.
    /// </summary>
    public class QualidadeLeite
    {
        [SQLite.Column("IDPARCEIRO")]
        public long IDParceiro { get; set; }

        [SQLite.Column("NOME")]
        public string Nome { get; set; }

        [SQLite.Column("ENDERECO")]
        public string Endereco { get; set; }

        [SQLite.Column("DATAANALISE")]
        public DateTime DataAnalise { get; set; }

        [SQLite.Column("CCS")]
        public decimal? CCS { get; set; }

        [SQLite.Column("CBT")]
        public decimal? CBT { get; set; }
    }

    public class ResultadoAnalise
    {
        [SQLite.PrimaryKey]
        [SQLite.Column("IDRESULTADOANALISE")]
        public long IDResultadoAnalise { get; set; }

        [SQLite.Column("DESCRICAO")]
        public string Descricao { get; set; }

        [SQLite.Column("RESULTADO")]
        public decimal Resultado { get; set; }

        /// <summary>
        /// Nullable, so a result may carry no reason id.
        /// </summary>
        [SQLite.Column("IDMOTIVORESULTADOANALISE")]
        public long? IDMotivoResultadoAnalise { get; set; }
    }
}
