/*
 * Reads, saves and removes AvaliacaoTecnicaImagemAplicada rows in the
 * AVALIACAOTECNICAIMAGEMAPLICADA table. GetList, Get and the GetListPoAvaliacaoTecnica pair go
 * through PreparaSQLGet with one key filter or none. GetListPorAvaliacaoMaquina and
 * GetListPorImagemAplicada write their own SQL against the alias I. Salvar and SalvarAsync stamp
 * the creation user and time only for records the existence check does not find, then save;
 * Remover passes the ID to the base Remove.
 */
using System.Collections.Generic;
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class AvaliacaoTecnicaImagemAplicadaDAO : AbstractDAO<AvaliacaoTecnicaImagemAplicada>
    {
        public AvaliacaoTecnicaImagemAplicadaDAO(
            ITransactionDB TransactionDB = null,
            DralaTraController Controller = null
            ) : 
            base(TransactionDB, Controller)
        {

        }

        /// <summary>
        /// The two filters are optional and combine with AND: with both keys a row must match both,
        /// with neither the whole table comes back; no ORDER BY is added.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, 
            long? IDAvaliacaoTecnicaImagemAplicada,
            long? IDAvaliacaoTecnicaAplicada)
        {

            oSQL.SQL =
            $@"SELECT {GetStringPersistableAttributes()} 
                            FROM AVALIACAOTECNICAIMAGEMAPLICADA 
                           WHERE 1 = 1 ";

            if (IDAvaliacaoTecnicaImagemAplicada.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOTECNICAIMAGEMAPLICADA = @IDAVALIACAOTECNICAIMAGEMAPLICADA";
                oSQL.ParamByName["IDAVALIACAOTECNICAIMAGEMAPLICADA"] = IDAvaliacaoTecnicaImagemAplicada;
            }
            
            if (IDAvaliacaoTecnicaAplicada.HasValue)
            {
                oSQL.SQL += " AND IDAVALIACAOTECNICAAPLICADA = @IDAVALIACAOTECNICAAPLICADA";
                oSQL.ParamByName["IDAVALIACAOTECNICAAPLICADA"] = IDAvaliacaoTecnicaAplicada;
            }
        }

        public List<AvaliacaoTecnicaImagemAplicada> GetListPorAvaliacaoMaquina(long? IDAvaliacaoTecnicaAplicada = null)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("I")} 
                                FROM AVALIACAOTECNICAIMAGEMAPLICADA I
                               WHERE 1 = 1 ";

                // A null argument, which is the default, skips the filter and returns every image
                // row.
                if (IDAvaliacaoTecnicaAplicada.HasValue)
                {
                    oSQL.SQL += " AND IDAVALIACAOTECNICAAPLICADA = @IDAVALIACAOTECNICAAPLICADA";
                    oSQL.ParamByName["IDAVALIACAOTECNICAAPLICADA"] = IDAvaliacaoTecnicaAplicada;
                }

                return oSQL.Open<AvaliacaoTecnicaImagemAplicada>();
            }
        }

        public List<AvaliacaoTecnicaImagemAplicada> GetListPorImagemAplicada()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Returns at most five rows, the first five by IMAGEMNOME, with no filter applied.
                oSQL.SQL =
                $@"SELECT {GetStringPersistableAttributes("I")} 
                                FROM AVALIACAOTECNICAIMAGEMAPLICADA I
                               WHERE 1 = 1 ORDER BY IMAGEMNOME LIMIT 5";

                return oSQL.Open<AvaliacaoTecnicaImagemAplicada>();
            }
        }

        public List<AvaliacaoTecnicaImagemAplicada> GetList()
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, null, null);
                return oSQL.Open<AvaliacaoTecnicaImagemAplicada>();
            }
        }

        public List<AvaliacaoTecnicaImagemAplicada> GetListPoAvaliacaoTecnica(long IDAvaliacaoTecnicaAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the second key is set, so this filters by the parent
                // AvaliacaoTecnicaAplicada and can return many rows.
                this.PreparaSQLGet(oSQL, null, IDAvaliacaoTecnicaAplicada);
                return oSQL.Open<AvaliacaoTecnicaImagemAplicada>();
            }
        }

        public async Task<List<AvaliacaoTecnicaImagemAplicada>> GetListPoAvaliacaoTecnicaAsync(long IDAvaliacaoTecnicaAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, null, IDAvaliacaoTecnicaAplicada);
                return await oSQL.OpenAsync<AvaliacaoTecnicaImagemAplicada>();
            }
        }

        public AvaliacaoTecnicaImagemAplicada Get(long IDAvaliacaoTecnicaImagemAplicada)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Only the row's own key is set here, the reverse of GetListPoAvaliacaoTecnica.
                this.PreparaSQLGet(oSQL, IDAvaliacaoTecnicaImagemAplicada, null);
                return oSQL.OpenFirstOrDefault<AvaliacaoTecnicaImagemAplicada>();
            }
        }

        public void Salvar(AvaliacaoTecnicaImagemAplicada avaliacaoTecnicaImagemAplicada)
        {
			// A record the check does not find gets the current time and user from
			// Contexto.Instance, and an existing one keeps its stamp. Unlike the item DAO, no ID
			// is assigned here, so the entity is saved with whatever
			// IDAvaliacaoTecnicaImagemAplicada it carries.
			if (!GetGenericExists(avaliacaoTecnicaImagemAplicada))
			{
                avaliacaoTecnicaImagemAplicada.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                avaliacaoTecnicaImagemAplicada.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
			}
            SaveChanges(avaliacaoTecnicaImagemAplicada);
        }

        public async Task SalvarAsync(AvaliacaoTecnicaImagemAplicada avaliacaoTecnicaImagemAplicada)
        {
			// Follows the same steps as Salvar, each awaited in turn, so the stamp is set before
			// SaveChangesAsync starts.
			if (!await GetGenericExistsAsync(avaliacaoTecnicaImagemAplicada))
			{
                avaliacaoTecnicaImagemAplicada.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
                avaliacaoTecnicaImagemAplicada.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
			}

            await SaveChangesAsync(avaliacaoTecnicaImagemAplicada);
        }

        public async Task<bool> GetExists(long IDAvaliacaoTecnicaImagemAplicada)
        {
            // The probe entity carries only the ID, and callers must await the returned task.
            return await GetGenericExistsAsync(new AvaliacaoTecnicaImagemAplicada { IDAvaliacaoTecnicaImagemAplicada = IDAvaliacaoTecnicaImagemAplicada });
        }

        public void Remover(long IDAvaliacaoTecnicaImagemAplicada)
        {
            // Only the key goes to the base Remove; no entity is loaded first.
            Remove(IDAvaliacaoTecnicaImagemAplicada);
        }
    }
}
