using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;
using Contexto = CRM.DAO.Contexto;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads billing document types linked to one AreaDeNegocioPVConfiguradorTipoNegociacao record.
    /// No save or delete methods are declared here.
    /// </summary>
    public class TipoDocumentoCobrancaConfiguradorTipoNegociacaoDAO : AbstractDAO<TipoDocumentoCobrancaConfiguradorTipoNegociacao>
    {
        public TipoDocumentoCobrancaConfiguradorTipoNegociacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Retorna a lista de Tipo de documento de cobrança pelo ID de AreaDeNegocioPVConfiguradorTipoNegociacao
        /// </summary>
        /// <param name="IDAreadeNegocioPVConfiguradorTipoNegociacao">Identificador da ligação entre Área de negócio PV e Tipo de negociação</param>
        /// <returns>Retorna lista de Tipo de documento de cobrança</returns>
        public List<TipoDocumentoCobrancaConfiguradorTipoNegociacao> GetListByAreadeNegocioPVConfiguradorTipoNegociacao(long IDAreadeNegocioPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Despite its Async suffix, this preparer runs synchronously and is shared by both
                // the synchronous and asynchronous readers.
                PrepareSQLGetListByAreadeNegocioPVConfiguradorTipoNegociacaoAsync(IDAreadeNegocioPVConfiguradorTipoNegociacao, oSQL);
                return oSQL.Open<TipoDocumentoCobrancaConfiguradorTipoNegociacao>();
            }
        }

        /// <summary>
        /// Retorna a lista de Tipo de documento de cobrança pelo ID de AreaDeNegocioPVConfiguradorTipoNegociacao
        /// </summary>
        /// <param name="IDAreadeNegocioPVConfiguradorTipoNegociacao">Identificador da ligação entre Área de negócio PV e Tipo de negociação</param>
        /// <returns>Retorna lista de Tipo de documento de cobrança</returns>
        public async Task<List<TipoDocumentoCobrancaConfiguradorTipoNegociacao>> GetListByAreadeNegocioPVConfiguradorTipoNegociacaoAsync(long IDAreadeNegocioPVConfiguradorTipoNegociacao)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PrepareSQLGetListByAreadeNegocioPVConfiguradorTipoNegociacaoAsync(IDAreadeNegocioPVConfiguradorTipoNegociacao, oSQL);
                return await oSQL.OpenAsync<TipoDocumentoCobrancaConfiguradorTipoNegociacao>();
            }
        }

        /// <summary>
        /// Prepara o objeto ISQLQuery pra retornar a lista de Tipo de documento de cobrança pelo ID de AreaDeNegocioPVConfiguradorTipoNegociacao
        /// </summary>
        /// <param name="IDAreadeNegocioPVConfiguradorTipoNegociacao">Identificador da ligação entre Área de negócio PV e Tipo de negociação</param>
        /// <param name="oSQL">Objeto contendo a sql preparada para execução</param>
        private void PrepareSQLGetListByAreadeNegocioPVConfiguradorTipoNegociacaoAsync(long IDAreadeNegocioPVConfiguradorTipoNegociacao, ISQLQuery oSQL)
        {
            // The "TIPO" argument matches the table alias in the FROM clause, so the column list
            // and the alias must change together.
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("TIPO") + @"
                                FROM
	                                TIPODOCUMENTOCOBRANCACONFIGURADORTIPONEGOCIACAO TIPO
                                WHERE
	                                TIPO.IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO = @IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO";
            // There is no ORDER BY, so the database decides the row order.
            oSQL.ParamByName["IDAREADENEGOCIOPVCONFIGURADORTIPONEGOCIACAO"] = IDAreadeNegocioPVConfiguradorTipoNegociacao;
        }
    }
}
