/*
 * Reads and writes partner-site restriction types (TIPORESTRICAOLOCALPARCEIRO) through the generic
 * base DAO, and also reads the LOCALTIPORESTRICAO link rows for one site. Get, save and delete of
 * a single record hand off to AbstractDAO helpers. Each list query opens its own ISQLQuery on the
 * shared TransactionDB, sets the SQL text and named parameters, and maps rows with Open or
 * OpenAsync. Saving stamps audit and business-group fields from the Contexto singleton only for a
 * new record, so later saves keep the original values.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Objeto de acesso a dados para a tabela TIPORESTRICAOLOCALPARCEIRO
    /// </summary>
    public class TipoRestricaoLocalParceiroDAO : AbstractDAO<TipoRestricaoLocalParceiro>
    {
        public TipoRestricaoLocalParceiroDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Obtém uma instância da entidade TIPORESTRICAOLOCALPARCEIRO
        /// pela chave primária
        /// </summary>
        public TipoRestricaoLocalParceiro Get(long IDTipoRestricaoLocalParceiro)
        {
            return GetGeneric(IDTipoRestricaoLocalParceiro);
        }

        /// <summary>
        /// Obtém uma instância da entidade TIPORESTRICAOLOCALPARCEIRO
        /// pela chave primária
        /// </summary>
        public async Task<TipoRestricaoLocalParceiro> GetAsync(long IDTipoRestricaoLocalParceiro)
        {
            return await GetGenericAsync(IDTipoRestricaoLocalParceiro);
        }

        /// <summary>
        /// Grava a instância da entidade TIPORESTRICAOLOCALPARCEIRO no banco de dados
        /// </summary>
        public void Salvar(TipoRestricaoLocalParceiro TipoRestricaoLocalParceiro)
        {
            // GetGenericExists decides between insert and update. Only a record not yet in the
            // table gets the registration time, user and business group from Contexto, so an
            // update never overwrites who created it or which group owns it.
            if (!GetGenericExists(TipoRestricaoLocalParceiro))
            {
                TipoRestricaoLocalParceiro.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                TipoRestricaoLocalParceiro.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                // GetList later filters on the group stamped here, so a record saved under one
                // group is listed only for that group.
                TipoRestricaoLocalParceiro.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }

            SaveChanges(TipoRestricaoLocalParceiro);
        }

        /// <summary>
        /// Exclui uma instância da entidade TIPORESTRICAOLOCALPARCEIRO do banco de dados
        /// </summary>
        public void Excluir(long IDTipoRestricaoLocalParceiro)
        {
            Remove(IDTipoRestricaoLocalParceiro);
        }

        /// <summary>
        /// Filters on the same key that Get uses and sorts by it in descending order, but returns
        /// the rows as a list mapped through Open instead of a single entity.
        /// </summary>
        public List<TipoRestricaoLocalParceiro> GetListRegraEtapa(long IDTipoRestricaoLocalParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The shared SQL builder makes the sync and async variants send identical text and
                // parameters.
                PreparaSQLGetListRegraEtapa(IDTipoRestricaoLocalParceiro, oSQL);

                return oSQL.Open<TipoRestricaoLocalParceiro>();
            }
        }

        public async Task<List<TipoRestricaoLocalParceiro>> GetListRegraEtapaAsync(long IDTipoRestricaoLocalParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGetListRegraEtapa(IDTipoRestricaoLocalParceiro, oSQL);

                // The task is awaited inside the using block so the query object is disposed only
                // after the rows are read; returning it unawaited would dispose the query while
                // the read is still pending.
                return await oSQL.OpenAsync<TipoRestricaoLocalParceiro>();
            }
        }

        private void PreparaSQLGetListRegraEtapa(long IDTipoRestricaoLocalParceiro, ISQLQuery oSQL)
        {
            // The column list is built from the entity's persistable attributes with alias T, so
            // it follows the entity mapping rather than a fixed list.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("T") + @"
                               FROM TIPORESTRICAOLOCALPARCEIRO T
                               WHERE T.IDTIPORESTRICAOLOCALPARCEIRO = @IDTIPORESTRICAOLOCALPARCEIRO
                               ORDER BY T.IDTIPORESTRICAOLOCALPARCEIRO DESC";
            
            // The key is bound as a named parameter, not concatenated into the SQL text.
            oSQL.ParamByName["IDTIPORESTRICAOLOCALPARCEIRO"] = IDTipoRestricaoLocalParceiro;
        }

        /// <summary>
        /// Lists the restriction types of one business group in ascending key order. A group with
        /// no records matches no rows.
        /// </summary>
        public List<TipoRestricaoLocalParceiro> GetList(long idGrupoEmpresarial)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("T") + @"
                               FROM TIPORESTRICAOLOCALPARCEIRO T
                               WHERE T.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                              ORDER BY T.IDTIPORESTRICAOLOCALPARCEIRO";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = idGrupoEmpresarial;

                return oSQL.Open<TipoRestricaoLocalParceiro>();

            }
        }

        /// <summary>
        /// Reads LOCALTIPORESTRICAO rows for one site, not this DAO's own table, using an explicit
        /// column list mapped to LocalTipoRestricao, with the newest registration first.
        /// </summary>
        public List<LocalTipoRestricao> GetListIDLocal(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDLOCALTIPORESTRICAO,
	                              IDLOCAL,
	                              IDTIPORESTRICAOLOCALPARCEIRO,
	                              DATAINICIOVIGENCIA,
	                              DATAFIMVIGENCIA,
	                              DESCRICAOTIPORESTRICAOPARCEIRO,
                                  DATAHORACADASTRO
                             FROM LOCALTIPORESTRICAO
                            WHERE IDLOCAL = @IDLOCAL
                            ORDER BY DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDLOCAL"] = IDLocal;

                return oSQL.Open<LocalTipoRestricao>();
            }
        }

        /// <summary>
        /// Async twin of GetListIDLocal with the same SQL and ordering. It returns site restriction
        /// links, not restriction types.
        /// </summary>
        public async Task<List<LocalTipoRestricao>> GetListAsync(long IDLocal)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT IDLOCALTIPORESTRICAO,
	                              IDLOCAL,
	                              IDTIPORESTRICAOLOCALPARCEIRO,
	                              DATAINICIOVIGENCIA,
	                              DATAFIMVIGENCIA,
	                              DESCRICAOTIPORESTRICAOPARCEIRO,
                                  DATAHORACADASTRO
                             FROM LOCALTIPORESTRICAO
                            WHERE IDLOCAL = @IDLOCAL
                            ORDER BY DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDLOCAL"] = IDLocal;

                return await oSQL.OpenAsync<LocalTipoRestricao>();
            }
        }
    }
}
