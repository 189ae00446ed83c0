/*
 * Persists PVCampanhaTrocaProdutoAgricola rows and reads them either as a campaign's full list or
 * as the single row for a campaign and product. Salvar stamps the registration date and user only
 * for entities the base does not report as existing. The list queries run on the DAO's
 * TransactionDB, while the campaign-and-product lookups pass null in its place when opening the
 * query. Every query is written out twice, once for the sync method and once for the async one, so
 * edits must be mirrored.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PVCampanhaTrocaProdutoAgricolaDAO : AbstractDAO<PVCampanhaTrocaProdutoAgricola>
    {
        public PVCampanhaTrocaProdutoAgricolaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {
        }

        public void Salvar(PVCampanhaTrocaProdutoAgricola PVCampanhaTrocaProdutoAgricola)
        {
            // Existing rows go to SaveChanges unchanged and keep their first registration date and
            // user.
            if (!base.GetGenericExists(PVCampanhaTrocaProdutoAgricola))
            {
                PVCampanhaTrocaProdutoAgricola.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                PVCampanhaTrocaProdutoAgricola.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
            }
            base.SaveChanges(PVCampanhaTrocaProdutoAgricola);
        }

        public PVCampanhaTrocaProdutoAgricola Get(long ID)
        {
            return base.GetGeneric(ID);
        }

        public async Task<PVCampanhaTrocaProdutoAgricola> GetAsync(long ID)
        {
            return await base.GetGenericAsync(ID);
        }

        public List<PVCampanhaTrocaProdutoAgricola> GetListByIDPVCampanhaTroca(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The inner JOIN to PVCAMPANHATROCA keeps only products whose parent campaign
                // exists. No date filter is applied here, so every product row of the campaign is
                // returned, newest registration first.
                oSQL.SQL = @"SELECT 
	                            " + base.GetStringPersistableAttributes("PCTPA") + @"
                            FROM PVCAMPANHATROCAPRODUTOAGRICOLA PCTPA
                            JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTPA.IDPVCAMPANHATROCA
                            WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                            ORDER BY PCTPA.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
                return oSQL.Open<PVCampanhaTrocaProdutoAgricola>();
            }
        }

        public async Task<List<PVCampanhaTrocaProdutoAgricola>> GetListByIDPVCampanhaTrocaAsync(long IDPVCampanhaTroca)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                oSQL.SQL = @"SELECT 
	                            " + base.GetStringPersistableAttributes("PCTPA") + @"
                            FROM PVCAMPANHATROCAPRODUTOAGRICOLA PCTPA
                            JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTPA.IDPVCAMPANHATROCA
                            WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                            ORDER BY PCTPA.DATAHORACADASTRO DESC";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
                return await oSQL.OpenAsync<PVCampanhaTrocaProdutoAgricola>(false);
            }
        }

        public void Excluir(long IDPVCampanhaTrocaProdutoAgricola)
        {
            base.Remove(IDPVCampanhaTrocaProdutoAgricola);
        }

        /// <summary>
        /// Despite the List in its name, it returns one entity: the first row OpenFirstOrDefault
        /// yields for the campaign and product pair.
        /// </summary>
        public PVCampanhaTrocaProdutoAgricola GetListByIDPVCampanhaTrocaAndIDproduto(long IDPVCampanhaTroca, long IDProduto)
        {
            // Opens the query with null where the list methods pass this DAO's TransactionDB, so
            // the TransactionDB given to the constructor plays no part in this lookup.
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true, false))
            {
                // There is no ORDER BY, so if several rows share the same campaign and product,
                // the query does not fix which one comes first. Here the alias PCTF names the
                // produto agricola table.
                oSQL.SQL = @"SELECT 
                                " + base.GetStringPersistableAttributes("PCTF") + @"
                              FROM PVCAMPANHATROCAPRODUTOAGRICOLA PCTF
                              JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTF.IDPVCAMPANHATROCA
                              WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                              AND PCTF.IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;
      
                return oSQL.OpenFirstOrDefault<PVCampanhaTrocaProdutoAgricola>();
            }
        }

        public async Task<PVCampanhaTrocaProdutoAgricola> GetListByIDPVCampanhaTrocaAndIDprodutoAsync(long IDPVCampanhaTroca, long IDProduto)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(null, true, false))
            {
                oSQL.SQL = @"SELECT 
                                " + base.GetStringPersistableAttributes("PCTF") + @"
                              FROM PVCAMPANHATROCAPRODUTOAGRICOLA PCTF
                              JOIN PVCAMPANHATROCA PCT ON PCT.IDPVCAMPANHATROCA = PCTF.IDPVCAMPANHATROCA
                              WHERE PCT.IDPVCAMPANHATROCA = @IDPVCAMPANHATROCA
                              AND PCTF.IDPRODUTO = @IDPRODUTO";
                oSQL.ParamByName["IDPVCAMPANHATROCA"] = IDPVCampanhaTroca;
                oSQL.ParamByName["IDPRODUTO"] = IDProduto;

                // Async twin of the lookup above, with the same null TransactionDB and the same
                // unordered single-row result.
                return await oSQL.OpenFirstOrDefaultAsync<PVCampanhaTrocaProdutoAgricola>(false);
            }
        }
    }
}
