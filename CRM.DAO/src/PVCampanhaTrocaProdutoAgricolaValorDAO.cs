/*
 * Stores and reads the value records that belong to one agricultural product entry of a trade
 * campaign, on top of the generic AbstractDAO. Salvar stamps the creation date and user on records
 * the base class does not yet know, then hands them to SaveChanges. Get, GetAsync and Excluir pass
 * straight to the base class by ID. The list queries return every value of one parent entry,
 * newest registration first, while the "Vigente" queries return a single value whose validity
 * window contains the current time. Each query runs in its own ISQLQuery, built from the DAO's
 * TransactionDB and disposed when the method returns.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class PVCampanhaTrocaProdutoAgricolaValorDAO : AbstractDAO<PVCampanhaTrocaProdutoAgricolaValor>
    {
        /// <summary>
        /// Both arguments are optional and go unchanged to AbstractDAO; the same TransactionDB is
        /// later handed to every ISQLQuery created in this class.
        /// </summary>
        public PVCampanhaTrocaProdutoAgricolaValorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }
        public void Salvar(PVCampanhaTrocaProdutoAgricolaValor PVCampanhaTrocaProdutoAgricolaValor)
        {
            // Audit fields are set only when GetGenericExists reports the record as absent, so
            // saving an existing record again keeps its original DataHoraCadastro and
            // IDUsuarioCadastro.
            if (!GetGenericExists(PVCampanhaTrocaProdutoAgricolaValor))
            {
                PVCampanhaTrocaProdutoAgricolaValor.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaTrocaProdutoAgricolaValor.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            SaveChanges(PVCampanhaTrocaProdutoAgricolaValor);
        }

        public PVCampanhaTrocaProdutoAgricolaValor Get(long ID)
        {
            return GetGeneric(ID);
        }

        public async Task<PVCampanhaTrocaProdutoAgricolaValor> GetAsync(long ID)
        {
            return await GetGenericAsync(ID);
        }

        public List<PVCampanhaTrocaProdutoAgricolaValor> GetListByIDPVCampanhaTroca(long IDPVCampanhaTrocaProdutoAgricola)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The column list comes from GetStringPersistableAttributes under the PCTPAV
                // alias; DESC order on DATAHORACADASTRO puts the most recently registered value
                // first.
                oSQL.SQL = $@"SELECT 
	                            {GetStringPersistableAttributes("PCTPAV")}
                            FROM PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PCTPAV                            
                            WHERE PCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA = @IDPVCAMPANHATROCAPRODUTOAGRICOLA
                            ORDER BY PCTPAV.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCAPRODUTOAGRICOLA"] = IDPVCampanhaTrocaProdutoAgricola;

                return oSQL.Open<PVCampanhaTrocaProdutoAgricolaValor>();
            }
        }

        public PVCampanhaTrocaProdutoAgricolaValor GetByIDPVCampanhaTrocaVigente(long IDPVCampanhaTrocaProdutoAgricola)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A value counts as current when now lies between its start and its end, and a
                // null DATAHORAFIMVIGENCIA is replaced by CURRENT_TIMESTAMP, so an open-ended
                // value matches from its start onward. Example: start yesterday and end null gives
                // yesterday <= now <= now, a match; start tomorrow fails. The inner join also
                // drops values whose parent row is missing.
                oSQL.SQL = $@"SELECT 
	                            {GetStringPersistableAttributes("PCTPAV")}
                            FROM PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PCTPAV
                            JOIN PVCAMPANHATROCAPRODUTOAGRICOLA PCTPA ON PCTPA.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA
                            WHERE PCTPA.IDPVCAMPANHATROCAPRODUTOAGRICOLA = @IDPVCAMPANHATROCAPRODUTOAGRICOLA
                            AND CURRENT_TIMESTAMP BETWEEN DATETIME(PCTPAV.DATAHORAINICIOVIGENCIA) AND COALESCE( DATETIME(PCTPAV.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)";
                oSQL.ParamByName["IDPVCAMPANHATROCAPRODUTOAGRICOLA"] = IDPVCampanhaTrocaProdutoAgricola;

                // Only one row is returned even when several validity windows contain the current
                // time.
                return oSQL.OpenFirstOrDefault<PVCampanhaTrocaProdutoAgricolaValor>();
            }
        }

        public async Task<PVCampanhaTrocaProdutoAgricolaValor> GetByIDPVCampanhaTrocaVigenteAsync(long IDPVCampanhaTrocaProdutoAgricola)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same SQL as GetByIDPVCampanhaTrocaVigente; a change to the validity rule has to
                // be made in both methods.
                oSQL.SQL = $@"SELECT 
	                            {GetStringPersistableAttributes("PCTPAV")}
                            FROM PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PCTPAV
                            JOIN PVCAMPANHATROCAPRODUTOAGRICOLA PCTPA ON PCTPA.IDPVCAMPANHATROCAPRODUTOAGRICOLA = PCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA
                            WHERE PCTPA.IDPVCAMPANHATROCAPRODUTOAGRICOLA = @IDPVCAMPANHATROCAPRODUTOAGRICOLA
                            AND CURRENT_TIMESTAMP BETWEEN DATETIME(PCTPAV.DATAHORAINICIOVIGENCIA) AND COALESCE( DATETIME(PCTPAV.DATAHORAFIMVIGENCIA), CURRENT_TIMESTAMP)";
                oSQL.ParamByName["IDPVCAMPANHATROCAPRODUTOAGRICOLA"] = IDPVCampanhaTrocaProdutoAgricola;

                return await oSQL.OpenFirstOrDefaultAsync<PVCampanhaTrocaProdutoAgricolaValor>();
            }
        }

        public async Task<List<PVCampanhaTrocaProdutoAgricolaValor>> GetListByIDPVCampanhaTrocaAsync(long IDPVCampanhaTrocaProdutoAgricola)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Same SQL as GetListByIDPVCampanhaTroca, read through OpenAsync.
                oSQL.SQL = $@"SELECT 
	                            {GetStringPersistableAttributes("PCTPAV")}
                            FROM PVCAMPANHATROCAPRODUTOAGRICOLAVALOR PCTPAV                            
                            WHERE PCTPAV.IDPVCAMPANHATROCAPRODUTOAGRICOLA = @IDPVCAMPANHATROCAPRODUTOAGRICOLA
                            ORDER BY PCTPAV.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCAPRODUTOAGRICOLA"] = IDPVCampanhaTrocaProdutoAgricola;

                return await oSQL.OpenAsync<PVCampanhaTrocaProdutoAgricolaValor>();
            }
        }

        /// <summary>
        /// Deletes one value by its own key through the base class Remove, not by parent entry.
        /// </summary>
        public void Excluir(long IDPVCampanhaTrocaProdutoAgricolaValor)
        {
            Remove(IDPVCampanhaTrocaProdutoAgricolaValor);
        }
    }
}
