/*
 * Maps one row that links a service (IDSERVICO) to a questionnaire (IDQUESTIONARIO) to an object
 * that sqlite-net reads and writes, with optional validity dates and mandatory and pending flags.
 */
namespace com.pelnedex.crm.domain.servicoquestionario
{
    using SQLite;
    using System;

    public class ServicoQuestionario
    {
        [Column("IDSERVICOQUESTIONARIO")]
        public long idServicoQuestionario { get; set; }

        [Column("IDSERVICO")]
        public long idServico { get; set; }

        [Column("IDQUESTIONARIO")]
        public long idQuestionario { get; set; }

        [Column("SERVICO_DESCRICAO")]
        public string descricaoServico { get; set; }

        [Column("OBRIGATORIO")]
        public bool obrigatorio { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime? dataInicioVigencia { get; set; }

        [Column("DATAFIMVIGENCIA")]
        public DateTime? dataFimVigencia { get; set; }

        [Column("DATACADASTRO)")]
        public DateTime? dataCadastro { get; set; }

        [Column("PENDENTE")]
        public bool pendente { get; set; }

        /// <summary>
        /// With no Column attribute, sqlite-net maps this property and excluido by their own
        /// property names.
        /// </summary>
        public bool vizualizado { get; set; }

        public bool excluido { get; set; }

        public override string ToString()
        {
            // Returns the raw description, so a row whose SERVICO_DESCRICAO is null shows as null
            // text.
            return this.descricaoServico;
        }
    }
}
