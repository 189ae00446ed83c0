/*
 * Reads and writes originação records. Besides the generic get/save/delete, it lists originações
 * for one harvest and one property by joining through their input plan to the plan's service
 * visit. The visit's start date and start time come back as extra columns alongside the originação
 * fields.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class OriginacaoDAO
        : AbstractDAO<Originacao>
    {

        #region Construtores

        public OriginacaoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        #endregion

        #region Métodos Públicos

        public Originacao Get(long IDOriginacao)
        {
            return GetGeneric(IDOriginacao);
        }
        public async Task<Originacao> GetAsync(long IDOriginacao)
        {
            return await GetGenericAsync(IDOriginacao);
        }

        /// <summary>
        /// Returns the originações whose input plan belongs to both the given harvest and the given
        /// property.
        /// </summary>
        public List<Originacao> GetBySafraEPropriedade(long IDSafra, long IDPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaConsultaPorSafraEPropriedade(oSQL, IDSafra, IDPropriedade);

                return oSQL.Open<Originacao>();
            }
        }
        public async Task<List<Originacao>> GetBySafraEPropriedadeAsync(long IDSafra, long IDPropriedade)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                PreparaConsultaPorSafraEPropriedade(oSQL, IDSafra, IDPropriedade);

                return await oSQL.OpenAsync<Originacao>();
            }
        }
        /// <summary>
        /// Prefixes the generated column list with alias "O" so it stays unambiguous across the
        /// joins. The visit's date and time are aliased as DATAINICIOATENDIMENTO and
        /// HORAINICIOATENDIMENTO. Because both joins are INNER, an originação without a plan, or
        /// whose plan has no matching visit, is left out.
        /// </summary>
        private void PreparaConsultaPorSafraEPropriedade(ISQLQuery oSQL, long IDSafra, long IDPropriedadade)
        {
            oSQL.SQL = "SELECT  " +  GetStringPersistableAttributes("O") + @", A.DATAINICIO AS DATAINICIOATENDIMENTO, A.HORAINICIO AS HORAINICIOATENDIMENTO
	                        FROM ORIGINACAO O
	                        INNER JOIN PLANODEINSUMO PI ON O.IDPLANODEINSUMO = PI.IDPLANODEINSUMO
	                        INNER JOIN ATENDIMENTO A ON PI.IDATENDIMENTO = A.IDATENDIMENTO
	                        WHERE PI.IDSAFRA = @IDSAFRA AND PI.IDPROPRIEDADE = @IDPROPRIEDADE";
            oSQL.ParamByName["IDSAFRA"] = IDSafra;
            oSQL.ParamByName["IDPROPRIEDADE"] = IDPropriedadade;
        }

        /// <summary>
        /// Passes the entity straight to SaveChanges, without assigning an id or audit fields here.
        /// </summary>
        public void Salvar(Originacao Originacao)
        {

            SaveChanges(Originacao);
        }
        public async Task SalvarAsync(Originacao Originacao)
        {
            await SaveChangesAsync(Originacao);
        }

        /// <summary>
        /// Deletes by primary key through the base Remove.
        /// </summary>
        public void Excluir(long IDOriginacao)
        {
            Remove(IDOriginacao);
        }
        #endregion

    }
}
