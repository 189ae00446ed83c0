/*
 * Reads and writes the machine rows of a PULVERIZACAONOVA record through the generic base DAO. The
 * plain list lookups share one SQL builder, so the synchronous and asynchronous versions issue the
 * same statement. A separate report query joins machine and product data to produce a display name
 * for each row. Saving and removal delegate directly to the base class, with no creation stamping.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class PulverizacaoNovaMaquinaDAO : AbstractDAO<PulverizacaoNovaMaquina>
    {
        public PulverizacaoNovaMaquinaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) {}

        /// <summary>
        /// Loads one machine row by primary key via the base class's generic lookup.
        /// </summary>
        public PulverizacaoNovaMaquina Get(long IDPulverizacaoNovaMaquina)
        {
            return GetGeneric(IDPulverizacaoNovaMaquina);
        }
        public List<PulverizacaoNovaMaquina> GetListByIDPulverizacaoNova(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PrepareSqlGetMaquina(IDPulverizacaoNova, oSQL);

                return oSQL.Open<PulverizacaoNovaMaquina>();
            }
        }
        
        public async Task<List<PulverizacaoNovaMaquina>> GetListByIDPulverizacaoNovaAsync(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PrepareSqlGetMaquina(IDPulverizacaoNova, oSQL);

                return await oSQL.OpenAsync<PulverizacaoNovaMaquina>();
            }
        }
        /// <summary>
        /// Writes the shared statement into the given query, selecting the persistable columns of
        /// every machine row for the record.
        /// </summary>
        private void PrepareSqlGetMaquina(long IDPulverizacaoNova, ISQLQuery oSQL)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes()
                + @"
                               FROM PULVERIZACAONOVAMAQUINA 
                              WHERE IDPULVERIZACAONOVA = @IDPULVERIZACAONOVA ";
            oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;
        }

        /// <summary>
        /// The LEFT JOINs keep machine rows that have no linked machine or product; those rows get
        /// NULL product columns. DESCRICAOMAQUINARIO prefers the row's own description. For
        /// example, with descricaomaquina NULL and a linked product described as "Sprayer X", the
        /// result is "Sprayer X". If both are NULL, it is NULL too.
        /// </summary>
        public List<PulverizacaoNovaMaquina> GetListDadosRelatorioPulverizacaoEquipamentos(long IDPulverizacaoNova)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                oSQL.SQL = @"SELECT P.idpulverizacaonovamaquina,
                               P.idpulverizacaonova,
                               M2.idmaquina,
                               P.velocidademedia,
                               P.pressaodetrabalho,
                               PROD.descricao,
                               CASE
                                 WHEN P.descricaomaquina IS NOT NULL THEN P.descricaomaquina
                                 ELSE PROD.descricao
                               END AS DESCRICAOMAQUINARIO
                        FROM   pulverizacaonovamaquina P
                               LEFT JOIN maquina M2
                                       ON M2.idmaquina = P.idmaquina
                               LEFT JOIN produto PROD
                                       ON PROD.idproduto = M2.idproduto 
					        WHERE IDPULVERIZACAONOVA  = @IDPULVERIZACAONOVA";
                oSQL.ParamByName["IDPULVERIZACAONOVA"] = IDPulverizacaoNova;
                return oSQL.Open<PulverizacaoNovaMaquina>();
            }
        }
        /// <summary>
        /// Persists through SaveChanges as is, without touching creation fields.
        /// </summary>
        public void Salvar(PulverizacaoNovaMaquina PulverizacaoNovaMaquina)
        {
            SaveChanges(PulverizacaoNovaMaquina);
        }

        /// <summary>
        /// Hands the ID to the base class's Remove.
        /// </summary>
        public void Remover(long IDPulverizacaoNovaMaquina)
        {
            Remove(IDPulverizacaoNovaMaquina);
        }
    }
}
