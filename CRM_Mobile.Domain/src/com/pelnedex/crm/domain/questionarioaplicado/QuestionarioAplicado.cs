/*
 * Maps one applied questionnaire row through sqlite-net Column attributes, with nullable links to
 * service, plot, season, property, place and partner. It also carries data with no column: lists
 * of applied items and service questionnaires, plus alterado, novo and excluido flags. All three
 * flags start false. ToString shows the questionnaire description.
 */
using System;
using System.Collections.Generic;
using com.pelnedex.crm.domain.itemquestionarioaplicado;
using com.pelnedex.crm.domain.servicoquestionario;
using SQLite;

namespace com.pelnedex.crm.domain.questionarioaplicado
{
    public class QuestionarioAplicado
    {
        /// <summary>
        /// The primary key is a nullable long, so an object built in memory has null here until an
        /// id is assigned.
        /// </summary>
        [PrimaryKey]
        [Column("IDQUESTIONARIOAPLICADO")]
        public long? idQuestionarioAplicado { get; set; }

        [Column("IDQUESTIONARIO")]
        public long idQuestionario { get; set; }

        [Column("IDQUESTIONARIOUSUARIO")]
        public long? idQuestionarioUsuario { get; set; }

        [Column("IDATENDIMENTO")]
        public long? idAtendimento { get; set; }

        [Column("IDTALHAO")]
        public long? idTalhao { get; set; }

        /// <summary>
        /// Holds descriptive text beside idTalhao; the two are separate columns and are not kept in
        /// step by this class.
        /// </summary>
        [Column("TALHAO")]
        public string talhao { get; set; }

        [Column("IDSAFRA")]
        public long? idSafra { get; set; }

        [Column("IDVINCULOIMOBILIARIO")]
        public long? idVinculoImobiliario { get; set; }

        [Column("IDQUESTIONARIOPARCEIRO")]
        public long? idQuestionarioParceiro { get; set; }

        [Column("PARCEIRO_NOME")]
        public string parceiro_nome { get; set; }

        [Column("QUESTIONARIO_DESCRICAO")]
        public string questionario_descricao { get; set; }

        [Column("PROPRIEDADE_DESCRICAO")]
        public string propriedade_descricao { get; set; }

        [Column("LOCAL_DESCRICAO")]
        public string local_descricao { get; set; }

        [Column("DATACADASTRO")]
        public DateTime dataCadastro { get; set; }

        /// <summary>
        /// requerPropriedade and requerLocal state whether idPropriedade and idLocal are expected;
        /// the ids themselves are nullable, so nothing here enforces the requirement.
        /// </summary>
        [Column("REQUERPROPRIEDADE")]
        public bool requerPropriedade { get; set; }

        [Column("IDPROPRIEDADE")]
        public long? idPropriedade { get; set; }

        [Column("IDLOCAL")]
        public long? idLocal { get; set; }

        [Column("REQUERLOCAL")]
        public bool requerLocal { get; set; }

        [Column("REAPLICAR")]
        public bool reaplicar { get; set; }

        [Column("APLICARPORUSUARIO")]
        public bool aplicarPorUsuario { get; set; }

        [Column("PENDENTE")]
        public bool pendente { get; set; }

        [Column("DATAATENDIMENTO")]
        public DateTime dataAtendimento { get; set; }

        /// <summary>
        /// Filled from column OBRIGATORIO while the property is named questionario_obrigatorio; the
        /// attribute decides the mapping.
        /// </summary>
        [Column("OBRIGATORIO")]
        public bool questionario_obrigatorio { get; set; }

        [Column("IDSERVICO")]
        public long? idServico { get; set; }

        [Column("IDSERVICOQUESTIONARIO")]
        public long? idServicoQuestionario { get; set; }

        /// <summary>
        /// Has no Column attribute and starts null, so callers must create the list before adding
        /// items.
        /// </summary>
        public List<ItemQuestionarioAplicado> listItemQuestionarioAplicado { get; set; }
        /// <summary>
        /// Also starts null, like the item list above; check before iterating.
        /// </summary>
        public List<ServicoQuestionario> listServicoQuestionario { get; set; }

        /// <summary>
        /// alterado, novo and excluido have no Column attribute; each starts false and changes only
        /// when code sets it.
        /// </summary>
        public bool alterado { get; set; }
        public bool novo { get; set; }

        public bool excluido { get; set; }

        /// <summary>
        /// Returns null when questionario_descricao was never filled, so a list showing it may show
        /// an empty entry.
        /// </summary>
        public override string ToString()
        {
            return questionario_descricao;
        }

    }
}
