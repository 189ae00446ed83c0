/*
 * Maps a pasture product row tied to an IDVistoriaRebanhoLeiteiro and an optional IDTalhaoFisico.
 * It also holds working fields with no Column attribute for seasonality, nutrition values and a
 * check flag. ToString returns Descricao_Produto, so lists display the product description.
 */
using SQLite;
using System;
using System.Collections.Generic;

namespace com.pelnedex.crm.domain.produto
{
    public class PastagemProduto
    {
        /// <summary>
        /// Starts at -1, so an instance whose key was never set does not share the default of 0.
        /// </summary>
        [PrimaryKey, Column("IDPASTAGEMPRODUTO")]
        public long IDPastagemProduto { get; set; } = -1;

        [Column("IDPRODUTO")]
        public long IDProduto { get; set; }

        [Column("DESCRICAO_PRODUTO")]
        public string Descricao_Produto { get; set; }

        [Column("AREA")]
        public decimal Area { get; set; }

        [Column("IDVISTORIAREBANHOLEITEIRO")]
        public long IDVistoriaRebanhoLeiteiro { get; set; }

        [Column("IDINDICEPRODUTPASTAGEM")]
        public long IDIndiceProdutPastagem { get; set; }

        [Column("DESCRICAO_INDICEPRODUTPASTAGEM")]
        public string Descricao_IndiceProdutPastagem { get; set; }

        [Column("VALORMAXIMO")]
        public decimal ValorMaximo { get; set; }

        [Column("DATACADASTRO")]
        public DateTime DataCadastro { get; set; }

        [Column("DATAPLANTIO")]
        public DateTime? DataPlantio { get; set; }

        [Column("DATATERMINO")]
        public DateTime? DataTermino { get; set; }

        [Column("IDTALHAOFISICO")]
        public long? IDTalhaoFisico { get; set; }

        [Column("DESCRICAO_TALHAO")]
        public string Descricao_Talhao { get; set; }

        /// <summary>
        /// The Sazonalidade and nutrition fields below carry no Column attribute, so sqlite-net
        /// matches them only to a column with the same property name.
        /// </summary>
        public decimal? Sazonalidade_mes { get; set; }        

        public decimal? Sazonalidade_produtividade { get; set; }

        

       
        public bool Sazonalidade_continuo { get; set; }

        public decimal? Producao { get; set; }
        public decimal? MateriaSeca { get; set; }
        public decimal? ProteinaBruta { get; set; }
        public decimal? NutDigTotais { get; set; }

        public int NumeroMesesCiclo { get; set; }

        public bool check { get; set; }

        /// <summary>
        /// Not created here, so it stays null until assigned.
        /// </summary>
        public List<decimal?> Sazonalidade_percProd { get; set; }

        public override string ToString()
        {
            return Descricao_Produto;
        }

    }
}
