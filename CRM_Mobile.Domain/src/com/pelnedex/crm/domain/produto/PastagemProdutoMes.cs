/*
 * Maps a per-product pasture row with a production figure for each month and nutrition values, and
 * carries per-month areas, totals and cor with no Column attribute. No property is marked
 * PrimaryKey. The month columns are numbered MES1 to MES12 and map, in order, onto the jan to dez
 * properties.
 */
using System;
using SQLite;

namespace com.pelnedex.crm.domain.produto
{
    public class PastagemProdutoMes
    {
        [Column("IDPASTAGEMPRODUTO")]
        public long IDPastagemProduto { get; set; }

        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("DESCRICAO_PRODUTO")]
        public string Descricao_Produto { get; set; }

        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [Column("DATAPLANTIO")]
        public DateTime? DataPlantio { get; set; }

        [Column("DATATERMINO")]
        public DateTime? DataTermino { get; set; }

        [Column("AREA")]
        public decimal Area { get; set; }

        [Column("PRODUTIVIDADE")]
        public decimal? Produtividade { get; set; }

        [Column("IDINDICEPRODUTPASTAGEM")]
        public long IDIndiceProdutPastagem { get; set; }

        [Column("VALORMAXIMO")]
        public decimal ValorMaximo { get; set; }

        //Producao
        [Column("MES1_PROD")]
        public decimal? producao_jan { get; set; }
        /// <summary>
        /// MESn_PROD maps to the n-th month property, so MES2_PROD fills producao_fev; swapping any
        /// attribute between these pairs would shift the months.
        /// </summary>
        [Column("MES2_PROD")]
        public decimal? producao_fev { get; set; }
        [Column("MES3_PROD")]
        public decimal? producao_mar { get; set; }
        [Column("MES4_PROD")]
        public decimal? producao_abr { get; set; }
        [Column("MES5_PROD")]
        public decimal? producao_mai { get; set; }
        [Column("MES6_PROD")]
        public decimal? producao_jun { get; set; }
        [Column("MES7_PROD")]
        public decimal? producao_jul { get; set; }
        [Column("MES8_PROD")]
        public decimal? producao_ago { get; set; }
        [Column("MES9_PROD")]
        public decimal? producao_set { get; set; }
        [Column("MES10_PROD")]
        public decimal? producao_out { get; set; }
        [Column("MES11_PROD")]
        public decimal? producao_nov { get; set; }
        [Column("MES12_PROD")]
        public decimal? producao_dez { get; set; }
        /// <summary>
        /// Has no Column attribute, so no MES column fills it, and nothing in this class sums the
        /// twelve month values into it.
        /// </summary>
        public decimal? producao_total { get; set; }


        /// <summary>
        /// The twelve area fields and area_total have no Column attribute, unlike Area above, so no
        /// column of the row fills them under these names.
        /// </summary>
        public decimal? area_jan { get; set; }
        public decimal? area_fev { get; set; }
        public decimal? area_mar { get; set; }
        public decimal? area_abr { get; set; }
        public decimal? area_mai { get; set; }
        public decimal? area_jun { get; set; }
        public decimal? area_jul { get; set; }
        public decimal? area_ago { get; set; }
        public decimal? area_set { get; set; }
        public decimal? area_out { get; set; }
        public decimal? area_nov { get; set; }
        public decimal? area_dez { get; set; }
        public decimal? area_total { get; set; }

        [Column("MATERIASECA")]
        public decimal? materiaSeca { get; set; }
        [Column("PROTEINABRUTA")]
        public decimal? proteinaBruta { get; set; }
        [Column("NUTDIGTOTAIS")]
        public decimal? nutDigTotais { get; set; }
        

        /// <summary>
        /// sqlite-net stores this bool as 0 or 1.
        /// </summary>
        [Column("CONTINUO")]
        public bool continuo { get; set; }

        public int cor { get; set; }

    }
}
