/*
 * Describes one questionnaire item of a solicitation type, with its order, weight, display option
 * and validity window, next to the applied answer's id and the value informed for it.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.itemquestionariosolicitacao
{
    public class ItemQuestionarioSolicitacao
    {
        /// <summary>
        /// A new instance starts at -1 rather than 0 until a key is assigned.
        /// </summary>
        [Column("IDITEMQUESTIONARIOSOLICITACAO")]
        public long IdItemQuestionarioSolicitacao { get; set; } = -1;

        [Column("IDTIPOSOLICITACAO")]
        public long IdTipoSolicitacao { get; set; }

        [Column("ORDEM")]
        public decimal Ordem { get; set; }

        [Column("DESCRICAO")]
        public string Descricao { get; set; }

        [Column("DATAINICIOVIGENCIA")]
        public DateTime DataInicioVigencia { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so an unset end of validity reads as DateTime.MinValue.
        /// </summary>
        [Column("DATAFIMVIGENCIA")]
        public DateTime DataFimVigencia { get; set; }

        [Column("PESO")]
        public decimal Peso { get; set; }

        [Column("EXIBEOPCAO")]
        public int ExibeOpcao { get; set; }

        [Column("DATAHORACADASTRO")]
        public DateTime DataHoraCadastro { get; set; }

        [Column("IDITEMQUESTIONARIOSOLICITACAOAPLICADO")]
        public long IdItemQuestionarioSolicitacaoAplicado { get; set; }

        [Column("VALORINFORMADO")]
        public decimal ValorInformado { get; set; }

        /// <summary>
        /// Valor and ValorMarcado have no Column attribute, unlike the other properties here, so
        /// their column names come from the property names.
        /// </summary>
        public decimal Valor { get; set; }

        public decimal ValorMarcado { get; set; }
    }
}
