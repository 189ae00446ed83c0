/*
 * Maps a product row through sqlite-net with identity, units of measure, pricing, stock, branch
 * and class data. It also acts as an equality comparer that treats two products as the same when
 * id, code and description all match. Several properties without a Column attribute act as working
 * values, such as check, total and numeroUnidades, and the [Ignore] ones are never read or written
 * by sqlite-net. ToString gives the display text with an availability marker replaced.
 */
using System;
using System.Collections.Generic;
using SQLite;

namespace com.pelnedex.crm.domain.produto
{
    public class Produto : IEqualityComparer<Produto>
    {
        /// <summary>
        /// Total (with IPI) of the product's last priced item in a class total.
        /// </summary>
        [Ignore]
        public decimal valorTotalIPI { get; set; }

        /// <summary>
        /// IPI rate (percent) of the product; null when the product row carries none.
        /// </summary>
        [SQLite.Column("PERCENTUALIPI")]
        public decimal? percentualDeIPI { get; set; }

        [PrimaryKey, Column("IDPRODUTO")]
        public long idProduto { get; set; }

        [Column("DESCRICAO")]
        public string descricao { get; set; }

        /// <summary>
        /// ToString uses this text in place of descricao whenever it is neither null nor empty.
        /// </summary>
        [Column("DESCRICAOCODIGO")]
        public string descricao_codigo { get; set; }

        [Column("CODIGO")]
        public string codigo { get; set; }

        /// <summary>
        /// The code under the name the agreement lookup uses.
        /// </summary>
        [Ignore]
        public string codigoProduto { get { return codigo; } set { codigo = value; } }

        [Column("QUANTIDADE")]
        public decimal? dose { get; set; }


        [Column("IDPACOTEINSUMOS")]
        public long? idPacoteInsumosPot { get; set; }


        [Column("IDUNIDADEDEMEDIDAPADRAO")]
        public long? idUnidadeDeMedida { get; set; }

        [Column("UNIDADEDEMEDIDAPADRAO")]
        public string unidadeDeMedidaPadrao { get; set; }

        [Column("SIGLA")]
        public string um_sigla { get; set; }


        /// <summary>
        /// The sale unit is stored apart from the default unit above, each as an id, a name and a
        /// short code.
        /// </summary>
        [Column("IDUNIDADEDEMEDIDAVENDA")]
        public long? idUnidadeDeMedidaVenda { get; set; }

        [Column("UNIDADEDEMEDIDAVENDA")]
        public string unidadeDeMedidaVenda { get; set; }

        [Column("UMV_SIGLA")]
        public string um_venda { get; set; }


        /// <summary>
        /// These three working fields have neither a Column attribute nor [Ignore], so sqlite-net
        /// matches them by property name.
        /// </summary>
        public bool check { get; set; }
        public bool ativo { get; set; }
        public long? idItemPedido { get; set; }


        [Column("REQUERSAFRA")]
        public bool requerSafra { get; set; }


        [Column("DATAENTREGA")]
        public DateTime? dataEntrega { get; set; }
        public decimal? numeroUnidades { get; set; }

        [Column("QUANTIDADEAPRESENTACAO")]
        public decimal? quantidadeApresentacao { get; set; }

        [Column("QUANTIDADEMINIMA")]
        public decimal? quantidadeMinima { get; set; }

        [Column("VALOR")]
        public decimal? valor { get; set; }

        [Column("VALORPACOTE")]
        public decimal? valorPacote { get; set; }

        [Column("VALOREMDOLAR")]
        public decimal? valorEmDolar { get; set; }

        public decimal? total { get; set; }

        [Column("COMISSAO")]
        public decimal? comissao { get; set; }


        [Column("QUANTIDADEFRACAO")]
        public decimal? quantidadeFracao { get; set; }

        [Column("PRODUTOSUPORTARMONITOR")]
        public int ProdutoSuportarMonitor { get; set; }

        [Column("IDFILIAL")]
        public long? idFilial { get; set; }

        [Column("FILIAL")]
        public string filial { get; set; }

        [Column("PESO")]
        public decimal? peso { get; set; }

        /// <summary>
        /// Not nullable, so a product built in code has 0 here until it is set.
        /// </summary>
        [Column("IDPRODUTOSUPERIOR")]
        public long idProdutoSuperior { get; set; }

        [Column("PRODUTO_SUPERIOR_DESCRICAO")]
        public string produtoSuperiorDescricao { get; set; }

        public decimal? valor_total { get; set; }

        /// <summary>
        /// Not nullable, so a product built in code belongs to class 0 until it is set.
        /// </summary>
        [Column("IDCLASSEDEPRODUTO")]
        public long idClasseProduto { get; set; }

        [Column("DESCRICAO_CLASSEDEPRODUTO")]
        public string classeProduto_descricao { get; set; }

        [Column("TIPOFRETE")]
        public int tipoFrete { get; set; }

        [Column("VOLUMECUBICO")]
        public decimal volumeCubico { get; set; }

        [Column("INDUSTRIALIZADO")]
        public bool industrializado { get; set; }

        [Column("IDFILIALORIGEM")]
        public long? idFilialOrigem { get; set; }

        [Column("FILIALORIGEM")]
        public string filialOrigem { get; set; }

        [Column("DESCRICAOPRODUTOORDER")]
        public string DescricaoProdutoOrder { get; set; }

        [Column("CODIGOPRODUTOORDER")]
        public string CodigoProdutoOrder { get; set; }

        [Column("EMBALAGEM")]
        public string Embalagem { get; set; }

        [Column("DISPONIBILIDADE")]
        public bool disponibilidade { get; set; }


        [Column("IDTABELADEPRECO")]
        public long idTabelaDePreco { get; set; }

        [Column("IDITEMTABELADEPRECO")]
        public long idItemTabelaDePreco { get; set; }

        [Column("DESCRICAOTABELADEPRECO")]
        public string descricaoTabelaDePreco { get; set; }

        [Column("PRECO")]
        public decimal preco { get; set; }

        [Column("DESCONTOMAXIMO")]
        public decimal descontoMaximo { get; set; }

        public decimal precoMaximo { get; set; }

        [Column("PRECOMAXIMO")]
        public decimal precoMinimo { get; set; }

        [Column("VALORPREMIACAO")]
        public decimal valorPremiacao { get; set; }

        [Column("PERCENTUALPREMIACAO")]
        public decimal percentualPremiacao { get; set; }

        [Column("CUSTOUNITARIO")]
        public decimal? custoUnitario { get; set; }

        [Column("MARGEM")]
        public decimal margem { get; set; }

        [Column("ESTOQUE")]
        public decimal estoque { get; set; }

        [Column("EXIBIRESTOQUE")]
        public bool exibirestoque { get; set; }

        [Column("PROMOCAO")]
        public decimal promocao { get; set; }
        [Column("SEMENTE")]
        public int semente { get; set; }

        [Column("REQUERDADOSDEFERTILIZANTE")]
        public bool RequerDadosDeFertilizante { get; set; }


        public bool destacar { get; set; }

        [Column("VISTORIAESTOQUE")]
        public decimal? vistoriaEstoque { get; set; }

        [Column("VISTORIADATAESTOQUE")]
        public DateTime? vistoriaDataEstoque { get; set; }

        [Column("VISTORIAESTOQUEFUTURO")]
        public decimal? vistoriaEstoqueFuturo { get; set; }

        [Column("VISTORIADATAESTOQUEFUTURO")]
        public DateTime? vistoriaDataEstoqueFuturo { get; set; }

        /// <summary>
        /// This parameterless constructor lets sqlite-net create instances when it reads rows.
        /// </summary>
        public Produto()
        {

        }

        /// <summary>
        /// Returns true at once for the same reference, which includes two nulls, and returns false
        /// if only one is null. Otherwise idProduto, codigo and descricao must all match, using
        /// ordinal string comparison in which two null strings count as equal. Example: id 5,
        /// codigo "A", descricao "X" compared with id 5, codigo "A", descricao "Y" returns false.
        /// </summary>
        public bool Equals(Produto x, Produto y)
        {
            if ((object)x == (object)y)
            {
                return true;
            }

            if (x != null && y != null)
            {
                if (x.idProduto.Equals(y.idProduto) && string.Equals(x.codigo, y.codigo) && string.Equals(x.descricao, y.descricao))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Combines the hashes of the same three fields that Equals compares, so equal products
        /// always hash alike; a null string contributes 0. Example: id 5 with both strings null
        /// hashes to 5, because a small positive long hashes to its own value and XOR with 0
        /// changes nothing.
        /// </summary>
        public int GetHashCode(Produto obj)
        {
            int valueR = obj.idProduto.GetHashCode();

            int valueD = (obj.descricao == null ? 0 : obj.descricao.GetHashCode());

            int valueC = (obj.codigo == null ? 0 : obj.codigo.GetHashCode());

            return valueR ^ valueD ^ valueC;
        }




        public override string ToString()
        {
            // Uses descricao_codigo when it has text, otherwise descricao, then replaces every
            // "{indisponivel}" marker with the uppercase word shown to users. Example: "Seed A
            // {indisponivel}" becomes "Seed A INDISPONÍVEL".
            return (string.IsNullOrEmpty(descricao_codigo) ? descricao : descricao_codigo).Replace("{indisponivel}", "INDISPONÍVEL");
        }
    }
}
