/*
 * Holds one applied-input row for SQLite-net, keyed by idinsumoaplicado. Beside the ids of
 * atendimento, safra, talhao, propriedade and produto it stores their descriptions and unit
 * abbreviations as text columns, so one row carries both keys and readable labels. The nullable
 * ids and quantities can hold "not set" apart from zero, while area, idatendimento, idsafra and
 * idproduto are plain values that read 0 when never assigned.
 */
using System;

using SQLite;

using com.pelnedex.crm.domain.atendimento;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.recomendacao;
using com.pelnedex.crm.domain.talhao;
using com.pelnedex.crm.domain.insumoplanejado;
using com.pelnedex.crm.domain.propriedade;

namespace com.pelnedex.crm.domain.insumoaplicado
{
    public class InsumoAplicado
    {
        /// <summary>
        /// SQLite-net treats this as the primary key, so inserting a second object with the same
        /// idinsumoaplicado raises a constraint error, and Update and Delete find the row by it.
        /// </summary>
        [PrimaryKey]
        [Column("IDINSUMOAPLICADO")]
        public long idinsumoaplicado { get; set;}

        [Column("OBSERVACAO")] 
        public string observacao {get;set;}
        
        /// <summary>
        /// Null means no quantity was given and 0 is a real amount, so callers test HasValue
        /// instead of comparing with zero.
        /// </summary>
        [Column("QUANTIDADE")]
        public decimal? quantidade {get; set;}

        [Column("AREA")]
        public decimal area {get; set;}
	
        [Column("IDUNIDADEDEMEDIDAAREA")]
        public long idunidadedemedidaarea { get; set;}

        /// <summary>
        /// Nullable, unlike idunidadedemedidaarea, so an entry may lack a quantity unit while its
        /// area unit is always a number.
        /// </summary>
        [Column("IDUNIDADEDEMEDIDA")]
        public long? idunidadedemedida { get; set; }

        [Column("IDRECOMENDACAO")]
        public long? idrecomendacao { get; set; }

        [Column("IDINSUMOPLANEJADO")]
        public long? idinsumoplanejado { get; set; }

        [Column("IDTALHAO")]
        public long? idtalhao { get; set; }

        [Column("TALHAO_DESCRICAO")]
        public string talhao_descricao { get; set; }       

        [Column("IDATENDIMENTO")]
        public long idatendimento { get; set; }

        [Column("IDSAFRA")]
        public long idsafra { get; set; }

        [Column("SAFRA_DESCRICAO")]
        public string safra_descricao { get; set; }

        [Column("IDPROPRIEDADE")]
        public long? idpropriedade { get; set; }

        [Column("IDVINCULOIMOBILIARIO")]
        public long? idvinculoimobiliario { get; set; }

        [Column("PROPRIEDADE_DESCRICAO")]
        public string propriedade_descricao { get; set; }

       

        [Column("USUARIOATENDIMENTO")]
        public string UsuarioAtendimento { get; set; }

        
        [Column("IDPRODUTO")]
        public long idproduto { get; set; }

        [Column("PRODUTO_DESCRICAO")]
        public string produto_descricao { get; set; }

        [Column("SIGLA")]
        public string sigla { get; set; }

        [Column("SIGLA_AREA")]
        public string sigla_area { get; set; }

        [Column("INSUMO_RECOMENDACAO")]
        public string insumo_recomendacao { get; set; }

        [Column("SIGLA_RECOMENDACAO")]
        public string sigla_recomendacao { get; set; }

        [Column("DATAAPLICACAO")]
        public DateTime? dataaplicacao { get; set; }

        [Column("NUMERODEUNIDADESDOPRODUTO")]
        public decimal? numerodeunidadesdoproduto { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }

        [Column("QUANT_RECOMENDACAO")]
        public decimal? quant_recomendacao { get; set; }

        [Column("PRODUTO_QUANTIDADEAPRESENTACAO")]
        public decimal? produto_quant_recomendacao { get; set; }

        /// <summary>
        /// The column name is lower case; SQLite matches column names without regard to case.
        /// </summary>
        [Column("quantidadetotal")]
        public decimal QuantidadeTotal { get; set; }


        /// <summary>
        /// Returns observacao as it is, so ToString gives null when no observation is set.
        /// </summary>
        public override string ToString()
        {
            return observacao;
        }

        /// <summary>
        /// These flags have no Column attribute, so SQLite-net names them after the properties;
        /// nothing here keeps more than one from being true.
        /// </summary>
        public bool novo { get; set; }

        public bool excluido { get; set; }

        public bool alterado { get; set; }
       
    }
}
