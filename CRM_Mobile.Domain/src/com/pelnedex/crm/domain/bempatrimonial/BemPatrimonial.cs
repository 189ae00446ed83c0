/*
 * Maps one asset row of a partner: description, optional value, year and chassis, city and state
 * ids with their names stored alongside, situation and type ids, a percentage and hours of use.
 */
using SQLite;

namespace com.pelnedex.crm.domain.bempatrimonial
{
    public class BemPatrimonial
    {
        [Column("IDBEMPATRIMONIAL"), PrimaryKey]
        public long idBemPatrimonial { get; set; }
        [Column("DESCRICAO")]
        public string descricao { get; set; }
        [Column("VALOR")]
        public decimal? valor { get; set; }
        [Column("ANO")]
        public int? ano { get; set; }
        [Column("CHASSI")]
        public string chassi { get; set; }
        [Column("OBSERVACAO")]
        public string observacao { get; set; }
        [Column("IDCIDADE")]
        public long? idCidade { get; set; }
        [Column("CIDADE_DESCRICAO")]
        public string cidade_descricao { get; set; }
        [Column("IDUNIDADEFEDERATIVA")]
        public long? idUnidadeFederativa { get; set; }
        [Column("UNIDADEFEDERATIVA_SIGLA")]
        public string unidadefederativa_sigla { get; set; }
        [Column("IDPARCEIRO")]
        public long idParceiro { get; set; }
        [Column("IDSITUACAOBEM")]
        public long idSituacaoBem { get; set; }
        [Column("IDTIPOBEMPATRIMONIAL")]
        public long idTipoBemPatrimonial { get; set; }
        [Column("PERCENTUAL")]
        public decimal percentual { get; set; }
        /// <summary>
        /// The TIPO and SITUACAO columns hold the type and situation text, mapped to tipo_descricao
        /// and situacao_descricao beside the ids above.
        /// </summary>
        [Column("TIPO")]
        public string tipo_descricao { get; set; }
        [Column("SITUACAO")]
        public string situacao_descricao { get; set; }
        [Column("HORASUSO")]
        public decimal horasUso { get; set; }
        
        /// <summary>
        /// These flags have no Column attribute and map by property name, and nothing in this class
        /// sets them.
        /// </summary>
        public bool novo { get; set; }
        public bool excluido { get; set; }
        public bool alterado { get; set; }

    }
}
