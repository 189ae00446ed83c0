/*
 * Reads and writes withdrawal-reason rows in MOTIVODESISTENCIA through the AbstractDAO base. Each
 * query opens its own ISQLQuery on the DAO's TransactionDB and disposes it when the using block
 * ends. Every read goes through PreparaSQLGet, which builds one SELECT whose filter depends on the
 * optional arguments: none lists all rows, an id alone fetches that row, and an id with a
 * description looks for other rows that share the description. Sync and async variants run the
 * same SQL, and saving and deleting go to the base class's SaveChanges, SaveChangesAsync and
 * Remove.
 */
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using CRM.DAO.interfaces;

namespace CRM.DAO.dao
{
    public class MotivoDesistenciaDAO : AbstractDAO<MotivoDesistencia>
    {
        /// <summary>
        /// Both arguments are optional and are passed to AbstractDAO unchanged.
        /// </summary>
        public MotivoDesistenciaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller)
        {

        }
        public List<MotivoDesistencia> GetListMotivoDesistencia()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return oSQL.Open<MotivoDesistencia>();
            }
        }
        public async Task<List<MotivoDesistencia>> GetListMotivoDesistenciaAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<MotivoDesistencia>();
            }
        }
        public MotivoDesistencia GetMotivoDesistenciaPorId(long IdMotivoDesistencia)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL, IdMotivoDesistencia);
                // Returns null when no row has that id.
                return oSQL.Open<MotivoDesistencia>().FirstOrDefault();
            }
        }
        public async Task<MotivoDesistencia> GetMotivoDesistenciaPorIdAsync(long IdMotivoDesistencia)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL, IdMotivoDesistencia);
                // Returns null when no row has that id.
                return (await oSQL.OpenAsync<MotivoDesistencia>()).ToList().FirstOrDefault();
            }
        }
        /// <summary>
        /// Duplicate-description check. It is true when any row whose id differs from IdMotivo has
        /// a DESCRICAO matching Descricao under ILIKE, which ignores case and treats % and _ in
        /// Descricao as wildcards.
        /// </summary>
        public bool PossuiMotivoDesistenciaDescricao(long IdMotivo, string Descricao)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB))
            {
                PreparaSQLGet(oSQL, IdMotivo, Descricao);
               return oSQL.Open<MotivoDesistencia>().Count() > 0;
            }
        }
        public void Salvar(MotivoDesistencia motivoDesistencia)
        {
            base.SaveChanges(motivoDesistencia);
        }

        public async Task SalvarAsync(MotivoDesistencia motivoDesistencia)
        {
            await base.SaveChangesAsync(motivoDesistencia);
        }
        public void Excluir(long IdMotivoDesistencia)
        {
            Remove(IdMotivoDesistencia);
        }

        private void PreparaSQLGet(ISQLQuery oSQL, long? IdMotivoDesistencia = null, string Descricao = null)
        {
            // WHERE 1 = 1 lets each optional filter be appended with a leading AND.
            oSQL.SQL = @"SELECT IDMOTIVODESISTENCIA,
                                    CODIGO,
                                    DESCRICAO,
                                    ATIVO
                            FROM MOTIVODESISTENCIA
                           WHERE 1 = 1 ";

            // The Descricao == null test keeps this plain id lookup apart from the duplicate check
            // below, so at most one of the two branches adds a clause.
            if (IdMotivoDesistencia.HasValue && Descricao == null)
            {
                oSQL.SQL += " AND IDMOTIVODESISTENCIA = @IDMOTIVODESISTENCIA ";
                oSQL.ParamByName["IDMOTIVODESISTENCIA"] = IdMotivoDesistencia;
            }

            if (IdMotivoDesistencia.HasValue && Descricao != null)
            {
                // The <> excludes the record being checked, so editing a reason without changing
                // its description does not count as a duplicate of itself.
                oSQL.SQL += " AND IDMOTIVODESISTENCIA <> @IDMOTIVODESISTENCIA AND DESCRICAO ILIKE @DESCRICAO ";
                oSQL.ParamByName["DESCRICAO"] = Descricao;
                oSQL.ParamByName["IDMOTIVODESISTENCIA"] = IdMotivoDesistencia;
            }
        }
    }
}
