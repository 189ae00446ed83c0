/*
 * Data access for the partner-member (sócio) records linked to a partner, built on the generic
 * AbstractDAO. Each list method opens a query through Contexto.Util on the current TransactionDB,
 * binds the partner id as @IDPARCEIRO and maps the rows to ParceiroSocio. Single fetches and
 * removals are passed on to the base class's generic methods.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ParceiroSocioDAO : AbstractDAO<ParceiroSocio>
    {
        public ParceiroSocioDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// The select list has no IDPARCEIROSOCIO or IDTIPOPESSOA column, unlike
        /// GetParceiroSocioAsync, so the mapper gets no values for those fields. The inner join
        /// returns only members whose partner row exists.
        /// </summary>
        public List<ParceiroSocio> GetListaVinculoPessoaSocio(long? IDParceiro )
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT PARCEIROSOCIO.NOME AS NOME,
                                     PARCEIROSOCIO.CPFCNPJ AS CPFCNPJ,
                                     PARCEIROSOCIO.CARGO AS CARGO,
                                     PARCEIROSOCIO.PARTICIPACAO AS PARTICIPACAO,
                                     PARCEIROSOCIO.DATAENTRADA AS DATAENTRADA,
                                     PARCEIRO.IDPARCEIRO AS IDPARCEIRO
                                FROM PARCEIRO 
                                INNER JOIN PARCEIROSOCIO ON PARCEIROSOCIO.IDPARCEIRO = PARCEIRO.IDPARCEIRO
                                WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO";
                // The value is bound as a parameter rather than placed in the SQL text, even
                // though the string is interpolated.
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return oSQL.Open<ParceiroSocio>();
            }
        }
        /// <summary>
        /// Passes the member's own key, not the partner id, to the base class's generic lookup.
        /// </summary>
        public async Task<ParceiroSocio> GetAsync(long IDParceiroSocio)
        {
            return await GetGenericAsync(IDParceiroSocio);
        }
        /// <summary>
        /// Returns every column needed to edit a member, including its key and person type,
        /// filtered on the member table's own IDPARCEIRO.
        /// </summary>
        public async Task<List<ParceiroSocio>> GetParceiroSocioAsync(long IDParceiro)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
                                    PC.IDPARCEIROSOCIO AS IDPARCEIROSOCIO,
                                    PC.NOME AS NOME,
                                    PC.CPFCNPJ AS CPFCNPJ,
                                    PC.CARGO AS CARGO,
                                    PC.DATAENTRADA AS DATAENTRADA,
                                    PC.PARTICIPACAO AS PARTICIPACAO,
                                    PC.IDPARCEIRO AS IDPARCEIRO,
                                    PC.IDTIPOPESSOA AS IDTIPOPESSOA
                                FROM PARCEIROSOCIO PC
                                INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PC.IDPARCEIRO
                                    WHERE PC.IDPARCEIRO = @IDPARCEIRO ";
                oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
                return await oSQL.OpenAsync<ParceiroSocio>(false);
            }
        }

        /// <summary>
        /// Deletes by the member's key through the base class's Remove.
        /// </summary>
        public void Remover(long IDSocio)
        {
            Remove(IDSocio);
        }
    }
}
