/*
 * Builds and runs SQL over the price-table item history table and the price-table item table, each
 * call opening an ISQLQuery on the DAO's TransactionDB and disposing it with a using block. The
 * history search takes a parameter container, assembles the statement text in
 * PreparaSQLGetListContainerBuscaHistoricoPVTabelaPreco, then binds three named parameters and
 * reads the rows as ContainerBuscaHistoricoPVTabelaPreco. The newest-history and current-item
 * lookups each bind a price table ID and a product ID and return the first row or the default.
 * Deleting a history row goes through the inherited Remove.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVTabelaPrecoItemHistoricoDAO : AbstractDAO<PVTabelaPrecoItemHistorico>
    {
        private readonly int LimitResultados;

        /// <summary>
        /// Keeps only the newest history row for one price table and product by sorting
        /// DATAHORACADASTRO descending with LIMIT 1; both the sync and async GetUltimoHistorico use
        /// this text.
        /// </summary>
        public string SqlGetUltimoHistorico = @"SELECT *
                                                  FROM PVTABELAPRECOITEMHISTORICO IH 
                                                  WHERE IH.IDPVTABELAPRECO = @IDPVTABELAPRECO 
                                                  AND IH.IDPRODUTO = @IDPRODUTO 
                                                  ORDER BY DATAHORACADASTRO DESC 
                                                  LIMIT 1";

        public PVTabelaPrecoItemHistoricoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) 
        {            
            this.LimitResultados = LimitResultados;
        }
        
        public string PreparaSQLGetListContainerBuscaHistoricoPVTabelaPreco(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam, Boolean EsconderValoresIguais = false)
        {
            string sqlTabelaPrecoFiltro = string.Empty;
            string sqlUsuarioFiltro = string.Empty;
            string sqlProdutoFiltro = string.Empty;
            string sqlClasseDeProduto = string.Empty;
            string sql = string.Empty;

            // A null or -1 ID means no filter on that field, and only then is the matching named
            // parameter referenced in the text.
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco != null && ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco != -1)
            {
                sqlTabelaPrecoFiltro = " AND TABELA.IDPVTABELAPRECO = @IDPVTABELAPRECO";
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario != null && ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario != -1)
            {
                // U comes from a LEFT JOIN, so a history row with no matching user has a NULL that
                // COALESCE turns into 0; an IDUsuario of 0 therefore matches those rows.
                sqlUsuarioFiltro = " AND (COALESCE(U.IDUSUARIO, 0) = @IDUSUARIO)";                
            }

            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto != null && ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto != -1)
            {
                sqlProdutoFiltro = " AND (COALESCE(P.IDPRODUTO, 0) = @IDPRODUTO)";
            }

            // ID lists are written straight into an IN list joined by commas, e.g. {3, 7} gives
            // IN(3,7); a clause is added only when IsNotEmpty is true for the list.
            if(ContainerBuscaHistoricoPVTabelaPrecoParam.IDsClasseDeProduto.IsNotEmpty())
            {
                sqlClasseDeProduto = @" AND EXISTS(SELECT 1 FROM PRODUTOCLASSE PCLASSE
                                                        WHERE PCLASSE.IDPRODUTO = P.IDPRODUTO
                                             AND PCLASSE.IDCLASSEDEPRODUTO IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsClasseDeProduto) + ")) ";               
            }

            //Condição Pagamento
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsCondicaoDePagamento.IsNotEmpty())
            {
                // sql is still empty here and gathers the table-level clauses; each EXISTS links a
                // related table back through TABELA.IDPVTABELAPRECO, so a price table passes when
                // any of its linked rows has one of the listed IDs.
                sql += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOCONDICAO TPC
                                                        WHERE TPC.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPC.IDPVCONDICAOPAGAMENTO IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsCondicaoDePagamento) + ")) ";
            }

            //Tabela de frete
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPrecoFrete.IsNotEmpty())
            {
                sql += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOTABELAFRETE TPTF
                                                        WHERE TPTF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPTF.IDTABELAPRECOFRETE IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPrecoFrete) + ")) ";
            }

            //Vendedor
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsVendedor.IsNotEmpty())
            {
                sql += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOUSUARIO TPU
                                                        WHERE TPU.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPU.IDUSUARIO IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsVendedor) + ")) ";
            }

            //Filial
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsFilial.IsNotEmpty())
            {
                sql += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOFILIAL TPF
                                                        WHERE TPF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPF.IDFILIAL IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsFilial) + ")) ";
            }

            //UF
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsUF.IsNotEmpty())
            {
                sql += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOUFDESTINO TPUF
                                                        WHERE TPUF.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPUF.IDUNIDADEFEDERATIVA IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsUF) + ")) ";
            }

            //Local de Faturamento
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsLocalFaturamento.IsNotEmpty())
            {
                sql += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOLOCALFATURAMENTO TPLFAT
                                                        WHERE TPLFAT.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPLFAT.IDLOCAL IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsLocalFaturamento) + ")) ";
            }

            //Safra
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsSafra.IsNotEmpty())
            {
                sql += @" AND EXISTS(SELECT 1 FROM PVTABELAPRECOSAFRA TPS
                                                        WHERE TPS.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                                             AND TPS.IDSAFRA IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsSafra) + ")) ";
            }
            //Tabela de Preco IN
            if (ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPreco.IsNotEmpty())
            {
                // This list is ANDed with the single @IDPVTABELAPRECO filter, so when both are set
                // a table must satisfy both.
                sql += " AND TABELA.IDPVTABELAPRECO IN(" + String.Join(",", ContainerBuscaHistoricoPVTabelaPrecoParam.IDsTabelaPreco) + ") ";
            }

            string Campos = "";

            // Every column ends with a comma because the price columns and MOEDA.SIMBOLO are
            // appended after it.
            Campos = @" HIST.IDPVTABELAPRECOITEMHISTORICO, 
                          TABELA.IDPVTABELAPRECO, 
                          TABELA.DESCRICAO AS PVTABELAPRECO_DESCRICAO, 
                          P.DESCRICAO AS DESCRICAOPRODUTO, 
                          HIST.DATAHORACADASTRO AS DATAALTERACAO, 
                          U.NOME AS USUARIOALTERACAO, ";

            // Each previous/current pair is checked on its own: minimum 10→10 with maximum 12→15
            // gives NULL, NULL, 12, 15. Because <> with a NULL side is not true, a NULL in either
            // value of a pair also makes both outputs NULL.
            if (EsconderValoresIguais)
            {
                Campos += @"CASE WHEN HIST.PRECOMINIMOANTERIOR <> HIST.PRECOMINIMO THEN HIST.PRECOMINIMOANTERIOR ELSE NULL END AS PRECOMINIMOANTERIOR,
                              CASE WHEN HIST.PRECOMINIMOANTERIOR <> HIST.PRECOMINIMO THEN HIST.PRECOMINIMO ELSE NULL END AS PRECOMINIMO,
                              CASE WHEN HIST.PRECOMAXIMOANTERIOR <> HIST.PRECOMAXIMO THEN HIST.PRECOMAXIMOANTERIOR ELSE NULL END AS PRECOMAXIMOANTERIOR,
                              CASE WHEN HIST.PRECOMAXIMOANTERIOR <> HIST.PRECOMAXIMO THEN HIST.PRECOMAXIMO ELSE NULL END AS PRECOMAXIMO,";
            }
            else
            {
                Campos += @"HIST.PRECOMINIMOANTERIOR,
                              HIST.PRECOMINIMO,
                              HIST.PRECOMAXIMOANTERIOR,
                              HIST.PRECOMAXIMO,";
            }

            Campos += @" MOEDA.SIMBOLO ";

            // The right-hand side reads sql before the assignment, so the gathered EXISTS and IN
            // clauses are spliced in after the table, product, user and class filters.
            sql = @"SELECT 
                          " + Campos + @"
                    FROM PVTABELAPRECO TABELA
                        INNER JOIN PVTABELAPRECOITEMHISTORICO HIST ON HIST.IDPVTABELAPRECO = TABELA.IDPVTABELAPRECO
                        INNER JOIN PRODUTO P ON P.IDPRODUTO = HIST.IDPRODUTO 
                        LEFT JOIN USUARIO U ON HIST.IDUSUARIO = U.IDUSUARIO 
                        INNER JOIN PVMOEDA MOEDA ON MOEDA.IDPVMOEDA = TABELA.IDPVMOEDA 
                            WHERE 1 = 1
                            "+
                            sqlTabelaPrecoFiltro+@" 
                            "+ 
                            sqlProdutoFiltro+" "+ sqlUsuarioFiltro +" "+ sqlClasseDeProduto + @" " + sql + @"
                            ORDER BY HIST.DATAHORACADASTRO DESC";

            return sql;
        }

        /// <summary>
        /// Picks the item whose validity start is the latest one not later than the database's
        /// CURRENT_TIMESTAMP; items that start in the future are ignored.
        /// </summary>
        public string PreparaSQLGetUltimoPVTabelaPrecoItem()
        {
            string sql = @"SELECT 
                          *
                    FROM PVTABELAPRECOITEM I
                    WHERE I.IDPVTABELAPRECO = @IDPVTABELAPRECO
                    AND I.IDPRODUTO = @IDPRODUTO
                    AND I.DATAHORAINICIOVIGENCIA <= CURRENT_TIMESTAMP
                    ORDER BY I.DATAHORAINICIOVIGENCIA DESC 
                    LIMIT 1 ";

            return sql;
        }

        /// <summary>
        /// Returns the newest history row for the pair, or the default when the pair has no
        /// history.
        /// </summary>
        public PVTabelaPrecoItemHistorico GetUltimoHistorico(long IDPVTabelaPreco, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SqlGetUltimoHistorico;

                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return oSQL.OpenFirstOrDefault<PVTabelaPrecoItemHistorico>();
            }
        }

        /// <summary>
        /// Awaiting inside the using keeps the query alive until the row has been read; the result
        /// matches GetUltimoHistorico.
        /// </summary>
        public async Task<PVTabelaPrecoItemHistorico> GetUltimoHistoricoAsync(long IDPVTabelaPreco, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = SqlGetUltimoHistorico;

                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return await oSQL.OpenFirstOrDefaultAsync<PVTabelaPrecoItemHistorico>();
            }
        }

        /// <summary>
        /// Deletes by primary key through the inherited Remove.
        /// </summary>
        public void Excluir(long ID)
        {
            Remove(ID);
        }

        /// <summary>
        /// The three parameters are bound on every call, even when the built text does not
        /// reference them because the value was null or -1.
        /// </summary>
        public List<ContainerBuscaHistoricoPVTabelaPreco> GetListContainerBuscaHistoricoPVTabelaPreco(ContainerBuscaHistoricoPVTabelaPrecoParam ContainerBuscaHistoricoPVTabelaPrecoParam, bool EsconderValoresIguais = false)
        {            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = PreparaSQLGetListContainerBuscaHistoricoPVTabelaPreco(ContainerBuscaHistoricoPVTabelaPrecoParam, EsconderValoresIguais);

                oSQL.ParamByName["IDPVTABELAPRECO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDPVTabelaPreco;
                oSQL.ParamByName["IDPRODUTO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDProduto;
                oSQL.ParamByName["IDUSUARIO"] = ContainerBuscaHistoricoPVTabelaPrecoParam.IDUsuario;
                
                return oSQL.Open<ContainerBuscaHistoricoPVTabelaPreco>();
            }
        }
        
        /// <summary>
        /// Returns the default when no item for the pair has started its validity yet.
        /// </summary>
        public PVTabelaPrecoItem GetUltimoPVTabelaPrecoItem(long IDPVTabelaPreco, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = PreparaSQLGetUltimoPVTabelaPrecoItem();

                oSQL.ParamByName["IDPVTABELAPRECO"] = IDPVTabelaPreco;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                return oSQL.OpenFirstOrDefault<PVTabelaPrecoItem>();
            }
        }
    }
}
