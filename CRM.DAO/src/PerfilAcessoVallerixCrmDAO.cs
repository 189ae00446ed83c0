/*
 * Handles PerfilAcessoCrmVallerix records. Save, get, delete and the existence check are handed to
 * AbstractDAO's generic members. Two hand-written queries read PERFILACESSOCRMVISTRA joined to
 * PERFILACESSOWEB, which adds the linked web profile's description and ID. The first query filters
 * by the CODIGOVISTRA code and the second by user through PERFILUSUARIOFILIALWEB. Each query runs
 * on a query object bound to the DAO's transaction.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PerfilAcessoVallerixCrmDAO : AbstractDAO<PerfilAcessoCrmVallerix>
    {
        public PerfilAcessoVallerixCrmDAO(ITransactionDB TransactionDB = null,
                                        DralaTraController Controller = null) : 
            base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// Passes the entity to SaveChanges as it is; unlike PerfilUsuarioFilialWebDAO.Salvar, no
        /// new key is requested first.
        /// </summary>
        public void Salvar(PerfilAcessoCrmVallerix PerfilAcessoCrmVallerix)
        {
            this.SaveChanges(PerfilAcessoCrmVallerix);
        }

        public PerfilAcessoCrmVallerix Get(long IDPerfilAcessoCrmVallerix)
        {
            return this.GetGeneric(IDPerfilAcessoCrmVallerix);
        }

        public async Task<PerfilAcessoCrmVallerix> GetAsync(long IDPerfilAcessoCrmVallerix)
        {
            return await this.GetGenericAsync(IDPerfilAcessoCrmVallerix);
        }

        public List<PerfilAcessoCrmVallerix> GetPorCodigoVallerix(string CodigoVallerix)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The web profile's DESCRICAO and IDPERFILACESSOWEB are exposed under the aliases
                // DESCRICAOPERFILACESSOCRM and CODIGOPERFILACESSOCRM. The inner join drops any
                // link whose IDPERFILACESSO has no row in PERFILACESSOWEB.
                oSQL.SQL = @"SELECT PFA.IDPERFILACESSOCRMVISTRA,	                                
	                                 PFA.IDPERFILACESSO,
	                                 PFA.CODIGOVISTRA,
	                                 PFA.DATAHORACADASTRO,
	                                 PFW.DESCRICAO AS DESCRICAOPERFILACESSOCRM,
	                                 PFW.IDPERFILACESSOWEB AS CODIGOPERFILACESSOCRM
                               FROM 
                                    PERFILACESSOCRMVISTRA PFA
                                    INNER JOIN PERFILACESSOWEB PFW ON PFW.IDPERFILACESSOWEB = PFA.IDPERFILACESSO

                              WHERE PFA.CODIGOVISTRA = @CODIGOVISTRA ";

                oSQL.ParamByName["CODIGOVISTRA"] = CodigoVallerix;

                return oSQL.Open<PerfilAcessoCrmVallerix>();
            }
        }

        public List<PerfilAcessoCrmVallerix> GetPorUsuario(long IDUSUARIO, bool vigente)
        {
            using(ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // DISTINCT collapses repeats that come from the join on PERFILUSUARIOFILIALWEB,
                // since one profile can be assigned to the same user in several rows, for example
                // on different branches.
                oSQL.SQL = @"SELECT DISTINCT PFA.IDPERFILACESSOCRMVISTRA,	                                
	                                 PFA.IDPERFILACESSO,
	                                 PFA.CODIGOVISTRA,
	                                 PFA.DATAHORACADASTRO,
	                                 PFW.DESCRICAO AS DESCRICAOPERFILACESSOCRM,
	                                 PFW.IDPERFILACESSOWEB AS CODIGOPERFILACESSOCRM
                               FROM 
                                    PERFILACESSOCRMVISTRA PFA
                                    INNER JOIN PERFILACESSOWEB PFW ON PFW.IDPERFILACESSOWEB = PFA.IDPERFILACESSO
				                    INNER JOIN PERFILUSUARIOFILIALWEB PFUW ON PFUW.IDPERFILACESSOWEB = PFA.IDPERFILACESSO
                               WHERE
				                    PFUW.IDUSUARIO = @IDUSUARIO ";

                // With vigente true, only assignments valid today are kept. A null DATAFIMVIGENCIA
                // is replaced by CURRENT_TIMESTAMP, so an open-ended assignment counts as valid
                // from its start date on. The appended text relies on the base WHERE clause ending
                // in a space.
                if (vigente)
                {
                    oSQL.SQL += "AND CURRENT_DATE BETWEEN PFUW.DATAINICIOVIGENCIA AND COALESCE(PFUW.DATAFIMVIGENCIA, CURRENT_TIMESTAMP)";
                }

                oSQL.ParamByName["IDUSUARIO"] = IDUSUARIO;

                return oSQL.Open<PerfilAcessoCrmVallerix>();
            }
        }

        public void Excluir(long IDPerfilAcessoCrmVallerix)
        {
            this.Remove(IDPerfilAcessoCrmVallerix);
        }

        public bool GetExists(long IDPerfilAcessoCrmVallerix)
        {
            // Only the key is set on the probe entity handed to GetGenericExists.
            return GetGenericExists(new PerfilAcessoCrmVallerix() { IDPerfilAcessoCrmVallerix = IDPerfilAcessoCrmVallerix });
        }
    }
}
