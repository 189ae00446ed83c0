/*
 * Reads and writes order items (PVPEDIDOITEM rows) on top of AbstractDAO<PVPedidoItem>, whose
 * generic get, exists, save and remove helpers several methods here simply forward to. Each query
 * method opens its own SQL object in a using block, mostly bound to the TransactionDB given to the
 * constructor, sets named parameters and maps the result rows onto entities or containers. Reads
 * come in three styles: plain column lists from GetStringPersistableAttributes, DTO loads whose
 * SELECT columns and JOINs are both derived from one camposConsulta list, and hand-written joins
 * or aggregates. Writes go either through Salvar, which stamps audit fields first, or through
 * single-column UPDATEs that report whether exactly one row changed.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using CRM.Entidades.enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVPedidoItemDAO : AbstractDAO<PVPedidoItem>
    {
        /// <summary>
        /// Both arguments are optional and are handed unchanged to the base class, which stores the
        /// transaction that later SQLQueryNewInstance calls reuse.
        /// </summary>
        public PVPedidoItemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public PVPedidoItem Get(long IDPVPedidoItem)
        {
            // Forwards to the base class lookup by primary key.
            return GetGeneric(IDPVPedidoItem);
        }

        public async Task<PVPedidoItem> GetAsync(long IDPVPedidoItem)
        {
            // Async form of Get; the lookup by key is likewise done by the base class.
            return await GetGenericAsync(IDPVPedidoItem);
        }

        //
        // OBRIGATÓRIA A VALIDAÇÃO DA ESTRUTURA DOS NOVOS CAMPOS CASO A APLICAÇÃO RETORNE DADOS NA MONTAGEM DO DTO
        //
        public async Task<PVPedidoItem> GetNewAsync(long IDPVPedidoItem)
        {
            // The query object is disposed when the using block ends, so the result is fully read
            // before returning.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // CONSULTA QUE A APLICAÇÃO UTILIZA PARA MONTAR O DTO
                // É OBRIGATÓRIA ESSÁ CONSULTA
                // NÃO ALTERAR NOME DA VARIÁVEL "camposConsulta"
                var camposConsulta = GetCamposConsulta(PVPedidoItem => PVPedidoItem,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade.RegistranteEntidade,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade.UnidadeDeMedidaEntidade,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade.UnidadeDeMedidaVendaEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoEntidade.PVMoedaEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoItemEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoItemEntidade.ProdutoEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade.CidadeEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade.ParceiroEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade.UnidadeFederativaEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade.CidadeEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade.ParceiroEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade.UnidadeFederativaEntidade,
                    PVPedidoItem => PVPedidoItem.CulturaEntidade,
                    PVPedidoItem => PVPedidoItem.SafraEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoItemProjecaoEntidade,
                    PVPedidoItem => PVPedidoItem.ClasseProduto,
                    PVPedidoItem => PVPedidoItem.ProdutoChassiEntidade,
                    PVPedidoItem => PVPedidoItem.TabelaPrecoFreteEntidade);

                // The filter is on the primary key, so at most one row matches and the ORDER BY
                // has no effect on which row is returned.
                oSQL.SQL =
                    $@"SELECT {await GetFieldsConsulta(camposConsulta)}
                               FROM PVPEDIDOITEM
                                 {await GetJoinsConsulta(camposConsulta)}
                               WHERE IDPVPEDIDOITEM = @IDPVPEDIDOITEM
                               ORDER BY PVPEDIDOITEM.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;
                // Returns the first mapped row, or the type default when the id does not exist.
                return await oSQL.OpenFirstOrDefaultAsync<PVPedidoItem>();
            }
        }

        public async Task<PVPedidoItem> GetNewAsync(long IDPVPedidoItem, params System.Linq.Expressions.Expression<System.Func<PVPedidoItem, object>>[] camposConsulta)
        {
            // Lets the caller pick the navigations to load instead of the fixed list above; the
            // base class builds the query from them.
            return await GetGenericAsync(IDPVPedidoItem, camposConsulta);
        }

        public List<PVPedidoItem> GetListByPedido(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The alias "P" is passed so the generated column list is qualified to match the
                // FROM clause; no ORDER BY, so item order is whatever the database returns.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return oSQL.Open<PVPedidoItem>();
            }
        }

        public List<PVPedidoItem> GetListByListIDPVPedidoItem(long[] IDsPVPedidoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The ids are written straight into the SQL text; for example {3, 7} becomes "IN
                // (3,7)". Since the elements are longs, only digits, minus signs and commas can
                // appear there.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDOITEM IN ({string.Join(",", IDsPVPedidoItem)})";

                return oSQL.Open<PVPedidoItem>();
            }
        }

        public async Task<List<PVPedidoItem>> GetListByIDsPedidoAsync(List<long> IDsPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same literal IN list technique as above, but matching the parent order id, so
                // items of several orders come back together in one list.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDO IN ({string.Join(",", IDsPVPedido)})";

                return await oSQL.OpenAsync<PVPedidoItem>(false);
            }
        }

        //
        // OBRIGATÓRIA A VALIDAÇÃO DA ESTRUTURA DOS NOVOS CAMPOS CASO A APLICAÇÃO RETORNE DADOS NA MONTAGEM DO DTO
        //
        public async Task<List<PVPedidoItem>> GetNewListByPedidoAsync(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // CONSULTA QUE A APLICAÇÃO UTILIZA PARA MONTAR O DTO
                // É OBRIGATÓRIA ESSÁ CONSULTA
                // NÃO ALTERAR NOME DA VARIÁVEL "camposConsulta"
                var camposConsulta = GetCamposConsulta(PVPedidoItem => PVPedidoItem,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade.RegistranteEntidade,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade.UnidadeDeMedidaEntidade,
                    PVPedidoItem => PVPedidoItem.ProdutoEntidade.UnidadeDeMedidaVendaEntidade,
                    PVPedidoItem => PVPedidoItem.PVPedidoEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoEntidade.PVMoedaEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoItemEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoItemEntidade.ProdutoEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade.CidadeEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade.ParceiroEntidade,
                    PVPedidoItem => PVPedidoItem.FilialEntregaEntidade.LocalEntidade.UnidadeFederativaEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade.CidadeEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade.ParceiroEntidade,
                    PVPedidoItem => PVPedidoItem.LocalEntregaEntidade.UnidadeFederativaEntidade,
                    PVPedidoItem => PVPedidoItem.CulturaEntidade,
                    PVPedidoItem => PVPedidoItem.SafraEntidade,
                    PVPedidoItem => PVPedidoItem.PVTabelaPrecoItemProjecaoEntidade,
                    PVPedidoItem => PVPedidoItem.ClasseProduto,
                    PVPedidoItem => PVPedidoItem.DescontoPVCampanhaOfertaValor,
                    PVPedidoItem => PVPedidoItem.DescontoPVCampanhaOfertaPorcentagem,
                    PVPedidoItem => PVPedidoItem.DescontoComercialPercentual,
                    PVPedidoItem => PVPedidoItem.DescontoComercialValor);

                // Columns are qualified with the table name, because no alias is given to
                // PVPEDIDOITEM and the joined tables may share column names; items come back
                // newest registration first.
                oSQL.SQL =
                    $@"SELECT {await GetFieldsConsulta(camposConsulta)}
                               FROM PVPEDIDOITEM
                                 {await GetJoinsConsulta(camposConsulta)}
                               WHERE PVPEDIDOITEM.IDPVPEDIDO = @IDPVPEDIDO
                               ORDER BY PVPEDIDOITEM.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                return await oSQL.OpenAsync<PVPedidoItem>();
            }
        }

        public async Task<List<PVPedidoItem>> GetListByPedidoAsync(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Unlike the synchronous GetListByPedido, this version orders items newest
                // registration first.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                               ORDER BY DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<PVPedidoItem>(false);
            }
        }

        public async Task<List<ContainerBuscaPVPedido>> GetListByPedidoInfoAsync(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // PVPEDIDOMAQUINARIOUSADO is joined by order, not by item, so each item is paired
                // with every used machine of the order: 2 items and 3 machines give 6 rows, and an
                // order with no machine rows gives none. The LEFT JOINs repeat a row for each
                // class or opportunity linked to the product.
                oSQL.SQL =
                $@" SELECT MN.CHASSI AS CHASSI
                                , PROD.DESCRICAO AS DESCRICAODOPRODUTO
                                , CDP.DESCRICAO AS CLASSEDOPRODUTO
                                , OP.TIPODEMAQUINA AS TIPODEMAQUINA
                                , PPI.DATAINICIOGARANTIA AS DATADEINICIODAGARANTIA         
                                FROM PVPEDIDO PED                      
                                INNER JOIN PVPEDIDOITEM PPI ON PPI.IDPVPEDIDO = PED.IDPVPEDIDO
                                INNER JOIN PRODUTO PROD ON PROD.IDPRODUTO = PPI.IDPRODUTO
                                INNER JOIN PVPEDIDOMAQUINARIOUSADO PM ON PM.IDPVPEDIDO = PED.IDPVPEDIDO
                                INNER JOIN MAQUINA MN ON MN.IDMAQUINA = PM.IDMAQUINA
                                LEFT JOIN PRODUTOCLASSE PRC ON PRC.IDPRODUTO = PROD.IDPRODUTO
                                LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PRC.IDCLASSEDEPRODUTO
                                LEFT JOIN OPORTUNIDADE_PRODUTO OPP ON OPP.IDPRODUTO = PROD.IDPRODUTO
                                LEFT JOIN OPORTUNIDADE OP ON OP.IDOPORTUNIDADE = OPP.IDOPORTUNIDADE
                                WHERE PPI.IDPVPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<ContainerBuscaPVPedido>(false);
            }
        }

        public async Task<int> GetCountByPedidoAsync(long IDPVPedido, long IDPVPedidoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Counts the other items of the same order by leaving the given item out; for an
                // order with items 10, 11 and 12, passing 11 returns 2.
                oSQL.SQL = $@"SELECT COUNT(P.IDPVPEDIDOITEM)
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO
                               AND P.IDPVPEDIDOITEM <> @IDPVPEDIDOITEM";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["IDPVPEDIDOITEM"] = IDPVPedidoItem;

                return await oSQL.OpenFirstOrDefaultAsync<int>(false);
            }
        }

        public async Task<decimal> GetValorTotalLiquidoByPedidoAsync(long IDPVPedido)
        {
            // This query is created without passing TransactionDB, unlike the other methods in
            // this class.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance())
            {
                // COALESCE turns the NULL that SUM gives over zero rows into 0, so an order
                // without items yields 0 rather than a null value.
                oSQL.SQL = $@"SELECT COALESCE(SUM(P.VALORTOTALLIQUIDO),0)
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenFirstOrDefaultAsync<decimal>(false);
            }
        }

        public async Task<Boolean> GetExistsByPedido(long IDPVPedido)
        {
    using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
    {
        // The COUNT alias lets the single aggregate row map onto the entity's Count property,
        // which is then compared with zero.
        oSQL.SQL = $@"SELECT COUNT(IDPVPEDIDOITEM) AS COUNT
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO";

        oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                // True as soon as the order has one or more items.
                return (await oSQL.OpenFirstOrDefaultAsync<PVPedidoItem>(false)).Count > 0;
            }
        }
        public bool GetExistsByPedidoSync(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Synchronous copy of GetExistsByPedido, using the same COUNT-into-Count mapping.
                oSQL.SQL = $@"SELECT COUNT(IDPVPEDIDOITEM) AS COUNT
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return (oSQL.OpenFirstOrDefault<PVPedidoItem>()).Count > 0;
            }
        }

        public PVPedidoItem GetByIDPVTabelaPrecoItemCondicao(long IDPVTabelaPrecoItemCondicao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Several items may reference the same condition; sorting by DATAHORACADASTRO
                // descending and taking the first returns the most recently registered one.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVTABELAPRECOITEMCONDICAO = @IDPVTABELAPRECOITEMCONDICAO
                               ORDER BY P.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVTABELAPRECOITEMCONDICAO"] = IDPVTabelaPrecoItemCondicao;

                return oSQL.OpenFirstOrDefault<PVPedidoItem>();
            }
        }

        public PVPedidoItem GetByIDPVTabelaPrecoItemProjecao(long IDPVTabelaPrecoItemProjecao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same newest-first pick as the condition lookup, here keyed on the projection id.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVTABELAPRECOITEMPROJECAO = @IDPVTABELAPRECOITEMPROJECAO
                               ORDER BY P.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVTABELAPRECOITEMPROJECAO"] = IDPVTabelaPrecoItemProjecao;

                return oSQL.OpenFirstOrDefault<PVPedidoItem>();
            }
        }

        public PVPedidoItem GetByIDPVTabelaPrecoItem(long IDPVTabelaPrecoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same newest-first pick, keyed on the price table item id.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM PVPEDIDOITEM P
                               WHERE P.IDPVTABELAPRECOITEM = @IDPVTABELAPRECOITEM
                               ORDER BY P.DATAHORACADASTRO DESC";

                oSQL.ParamByName["IDPVTABELAPRECOITEM"] = IDPVTabelaPrecoItem;

                return oSQL.OpenFirstOrDefault<PVPedidoItem>();
            }
        }

        public async Task Salvar(PVPedidoItem PVPedidoItem)
        {
            // Audit fields for creation are set only when the item is not yet stored, so an update
            // keeps its original creator and registration time.
            if (!await GetGenericExistsAsync(PVPedidoItem))
            {
                PVPedidoItem.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                PVPedidoItem.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }

            // The last-change stamp is set on every save, new or existing, and must be filled in
            // before SaveChangesAsync so it is persisted with the rest.
            PVPedidoItem.IDUsuarioUltimaAlteracao = Contexto.Instance.IDUsuario;
            PVPedidoItem.DataHoraUltimaAlteracao = Contexto.Instance.DataHoraAtual;

            await SaveChangesAsync(PVPedidoItem);
        }

        public void Excluir(long IDPVPedidoItem)
        {
            // Removal by key is done by the base class.
            Remove(IDPVPedidoItem);
        }

        public bool AtualizarStatusAprovadoSubstituicao(PVPedidoItem pVPedidoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Writes only SITUACAOERP, leaving every other column of the row unchanged.
                oSQL.SQL = @"UPDATE PVPEDIDOITEM SET
                                        SITUACAOERP = @SITUACAOERP
                                    WHERE IDPVPEDIDOITEM = @IDPVPEDIDOITEM";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = pVPedidoItem.IDPVPedidoItem;
                oSQL.ParamByName["SITUACAOERP"] = pVPedidoItem.SituacaoERP;

                // True only when exactly one row changed; an unknown id gives 0 affected rows and
                // so false.
                return oSQL.ExecSQL() == 1;
            }
        }

        public bool AtualizarSaldoQuantidadeSubstituicao(PVPedidoItem pVPedidoItem, decimal? saldo)
        {
            using(var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The balance is passed separately from the item, and since it is nullable a null
                // value clears the column.
                oSQL.SQL = @"UPDATE PVPEDIDOITEM SET
                                        SALDOQUANTIDADESUBSTITUICAO = @SALDO
                                    WHERE IDPVPEDIDOITEM = @IDPVPEDIDOITEM";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = pVPedidoItem.IDPVPedidoItem;
                oSQL.ParamByName["SALDO"] = saldo;

                // Same one-row check as the other single-column updates.
                return oSQL.ExecSQL() == 1;
            }
        }

        public bool SalvarQuantidadeProdutoAgricolaTroca(PVPedidoItem pVPedidoItem)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Writes only QUANTIDADEPRODUTOAGRICOLATROCA, taken from the item itself.
                oSQL.SQL = @"UPDATE PVPEDIDOITEM SET
                                        QUANTIDADEPRODUTOAGRICOLATROCA = @QUANTIDADEPRODUTOAGRICOLATROCA
                                    WHERE IDPVPEDIDOITEM = @IDPVPEDIDOITEM";

                oSQL.ParamByName["IDPVPEDIDOITEM"] = pVPedidoItem.IDPVPedidoItem;
                oSQL.ParamByName["QUANTIDADEPRODUTOAGRICOLATROCA"] = pVPedidoItem.QuantidadeProdutoAgricolaTroca;

                return oSQL.ExecSQL() == 1;
            }
        }

        /// <summary>
        /// Price history of a product for one partner, newest movement date first.
        /// </summary>
        public async Task<List<ContainerHistoricoItem>> GetHistoricoPrecoByIDPVPedidoItem(long IDProduto, long IDParceiro, int? Limite = null)
        {
            var limit = string.Empty;
            if (Limite.HasValue)
            {
                // The limit is interpolated into the SQL rather than bound; with Limite = 5 the
                // query ends in "LIMIT 5", and with no value the query has no limit at all.
                limit = $"LIMIT {Limite}";
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT PVP.DATAMOVIMENTO, PVPI.VALORUNITARIOLIQUIDO
                                FROM PVPEDIDOITEM PVPI
                            INNER JOIN PVPEDIDO PVP ON PVPI.IDPVPEDIDO = PVP.IDPVPEDIDO 
                                WHERE PVPI.IDPRODUTO = @IDPRODUTO
                                AND PVP.IDPARCEIRO = @IDPARCEIRO
                            ORDER BY PVP.DATAMOVIMENTO DESC
                            {limit}";

                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;

                return await oSQL.OpenAsync<ContainerHistoricoItem>(false);
            }
        }

        public async Task<List<CampoDemonstrativo>> PedidoDeCampoDemonstrativo(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A new CampoDemonstrativoDAO is created only to obtain its column list; the query
                // reads CAMPODEMONSTRATIVO, not order items, filtered on its IDPEDIDO column.
                oSQL.SQL = $@"SELECT {new CampoDemonstrativoDAO().GetStringPersistableAttributes()}
                            FROM CAMPODEMONSTRATIVO
                            WHERE IDPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return await oSQL.OpenAsync<CampoDemonstrativo>(false);
            }
        }

        public List<PVPedidoItem> GetListByPedidoParaPropostaCredito(long IDPVPedido)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // No table alias is used, so the column list is requested without a prefix; items
                // are returned unordered.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM PVPEDIDOITEM
                            WHERE IDPVPEDIDO = @IDPVPEDIDO";

                oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;

                return oSQL.Open<PVPedidoItem>();
            }
        }

        //ContratoAtendimentoServico
        public async Task<List<PVPedidoItem>> GetListPedidoPorServicoAtendimentoAsync(long IDServico)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only IDPRODUTO is selected, so each returned item carries just its product id. A
                // row is in force when today is on or after DATAINICIOVIGENCIA and, with a NULL
                // end date, COALESCE makes the range open-ended.
                oSQL.SQL = $@"SELECT IDPRODUTO
                            FROM SERVICOPRODUTO SP
                            WHERE SP.IDSERVICO = @IDSERVICO
                                AND CURRENT_DATE BETWEEN SP.DATAINICIOVIGENCIA AND COALESCE(SP.DATAFIMVIGENCIA, CURRENT_DATE)";

                oSQL.ParamByName["IDSERVICO"] = IDServico;

                return await oSQL.OpenAsync<PVPedidoItem>(false);
            }
        }

        public PVPedidoItem Get_PVPedidoItem_By_PVPedidoCodigo_And_ProdutoChaveERP(string PVPedidoCodigo, string ProdutoChaveERP)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Joins reach the order's CODIGO and the product's CHAVEERP, so the item is found
                // by business keys rather than ids; with no ORDER BY, which match comes first when
                // several exist is not fixed.
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PVPI")}
                            FROM PVPEDIDOITEM PVPI
                                INNER JOIN PVPEDIDO PVP ON PVP.IDPVPEDIDO = PVPI.IDPVPEDIDO
                                INNER JOIN PRODUTO P ON PVPI.IDPRODUTO = P.IDPRODUTO
                            WHERE 
                                PVP.CODIGO = @PVPCODIGO
                                AND P.CHAVEERP = @PCHAVEERP";

                oSQL.ParamByName["PVPCODIGO"] = PVPedidoCodigo;
                oSQL.ParamByName["PCHAVEERP"] = ProdutoChaveERP;

                return oSQL.OpenFirstOrDefault<PVPedidoItem>();
            }
        }

		public List<PVPedidoItem> GetByIDPVPedidoEIDProdutoChassi(long IDPVPedido, long IDProdutoChassi)
		{
			using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				// Both the order and the product chassis must match; the result is a list because
				// one order may hold several such items.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("PVI")}
                            FROM PVPEDIDOITEM PVI
                            WHERE PVI.IDPVPEDIDO = @IDPVPEDIDO AND PVI.IDPRODUTOCHASSI = @IDPRODUTOCHASSI";

				oSQL.ParamByName["IDPVPEDIDO"] = IDPVPedido;
                oSQL.ParamByName["IDPRODUTOCHASSI"] = IDProdutoChassi;
                

				return oSQL.Open<PVPedidoItem>();
			}
		}

        /// <summary>
        /// Quantity of the product in the partner's orders sold up to the date (of the
        /// negotiation type when given), cancelled and rejected orders left out.
        /// </summary>
        public async Task<decimal> GetQuantidadeProdutoParceiroAteAsync(long IDProduto, long IDParceiro, DateTime Data, long? IDPVTipoDeNegociacao)
        {
            // The WHERE clause is kept as the final part of the statement so an extra condition
            // can be appended to it further down.
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                oSQL.SQL = @"SELECT COALESCE(SUM(I.QUANTIDADE), 0)
                               FROM PVPEDIDOITEM I
                              INNER JOIN PVPEDIDO P ON P.IDPVPEDIDO = I.IDPVPEDIDO
                              WHERE I.IDPRODUTO = @IDPRODUTO
                                AND P.IDPARCEIRO = @IDPARCEIRO
                                AND DATE(P.DATAVENDA) <= DATE(@DATA)
                                AND P.SITUACAO NOT IN (@CANCELADO, @REPROVADO)";
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                // The date is sent as a yyyy-MM-dd string, which DATE() on the database side then
                // reads.
                oSQL.ParamByName["DATA"] = Data.ToString("yyyy-MM-dd");
                // The two excluded situations are bound as their integer enum values to match the
                // stored SITUACAO column.
                oSQL.ParamByName["CANCELADO"] = (int)PVPedidoSituacao.Cancelado;
                oSQL.ParamByName["REPROVADO"] = (int)PVPedidoSituacao.Reprovado;
                if (IDPVTipoDeNegociacao != null)
                {
                    // The leading space keeps the appended condition separate from the last line
                    // of the WHERE clause; without a negotiation type every type is summed.
                    oSQL.SQL += " AND P.IDPVTIPODENEGOCIACAO = @IDPVTIPODENEGOCIACAO";
                    oSQL.ParamByName["IDPVTIPODENEGOCIACAO"] = IDPVTipoDeNegociacao.Value;
                }
                // COALESCE in the SELECT makes this 0 when no matching items exist.
                return await oSQL.OpenFirstOrDefaultAsync<decimal>();
            }
        }
	}
}
