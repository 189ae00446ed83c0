/*
 * Reads and saves machine evaluation records from AVALIACAOMAQUINA, limited to the business group
 * set in Contexto. Most list methods fill a new query through PreparaSQLGet, which adds the group
 * filter, can add a validity-window filter, and orders by code. The GetListVigentes overload with
 * parameters writes its own query, with an optional description search and row limit. Salvar fills
 * in identity and audit fields only for new records, then lets the base class persist them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AvaliacaoMaquinaDAO : AbstractDAO<AvaliacaoMaquina>
    {
        public AvaliacaoMaquinaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }


        /// <summary>
        /// Sets both the SQL text and the group parameter on the given query, so callers must run
        /// it before Open or OpenAsync.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, bool apenasVigentes = false)
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes(null) + @"
                            FROM AVALIACAOMAQUINA
                           WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL ";

            if (apenasVigentes)
            {
                // COALESCE treats a missing start or end date as open-ended. With both dates null,
                // the test becomes today BETWEEN today AND today, so the record is included.
                oSQL.SQL += " AND CURRENT_DATE BETWEEN COALESCE(DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(DATAFIMVIGENCIA, CURRENT_DATE) = TRUE ";
            }

            oSQL.SQL += " ORDER BY CODIGO ASC";

            oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;
        }

        public List<AvaliacaoMaquina> GetList()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL);
                return oSQL.Open<AvaliacaoMaquina>();
            }
        }


        public async Task<List<AvaliacaoMaquina>> GetListAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL);
                return await oSQL.OpenAsync<AvaliacaoMaquina>();
            }
        }


        public List<AvaliacaoMaquina> GetListVigentes()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, true);
                return oSQL.Open<AvaliacaoMaquina>();
            }
        }


        /// <summary>
        /// A call with no arguments resolves to the parameterless overload, not to this one.
        /// </summary>
        public List<AvaliacaoMaquina> GetListVigentes(string Descricao = null, int? Limit = null)
        {
            string parametroDescricao = null;

            // Descricao is reused to hold the SQL fragment. When it is null or empty it stays as
            // it is and adds nothing to the query.
            if (!string.IsNullOrEmpty(Descricao))
            {
                if (Contexto.Instance.ContextoWeb())
                {
                    parametroDescricao = "%" + Descricao + "%";
                    Descricao = " AND C.DESCRICAO ILIKE @DESCRICAO";
                }
                else
                {
                    // Outside the web context the pattern is upper-cased, so "torno" becomes
                    // "%TORNO%".
                    parametroDescricao = "%" + Descricao.ToUpper() + "%";
                    Descricao = " AND C.DESCRICAO LIKE UPPER(@DESCRICAO)";
                }
            }

            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                                FROM AVALIACAOMAQUINA C
                               WHERE C.IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                                 AND CURRENT_TIMESTAMP BETWEEN COALESCE(C.DATAINICIOVIGENCIA, CURRENT_TIMESTAMP) AND COALESCE(C.DATAFIMVIGENCIA, CURRENT_TIMESTAMP) 
                                     " + Descricao + @"
                               ORDER BY C.IDAVALIACAOMAQUINA
                               " + (Limit.GetValueOrDefault() == 0 ? "" : "LIMIT " + Limit.ToString()) + @" ";

                oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

                // The parameter is bound only when the matching filter fragment was added to the
                // SQL.
                if (parametroDescricao != null)
                {
                    oSQL.ParamByName["DESCRICAO"] = parametroDescricao;
                }

                return oSQL.Open<AvaliacaoMaquina>();
            }
        }

        public async Task<List<AvaliacaoMaquina>> GetListVigentesAsync()
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                this.PreparaSQLGet(oSQL, true);
                return await oSQL.OpenAsync<AvaliacaoMaquina>();
            }
        }


        public void Salvar(AvaliacaoMaquina AvaliacaoMaquina)
        {
            // Existing records keep their ID, code and creation audit fields.
            if (!GetGenericExists(AvaliacaoMaquina))
            {
                AvaliacaoMaquina.IDAvaliacaoMaquina = Controller.GetNextID("AVALIACAOMAQUINA");
                AvaliacaoMaquina.Codigo = Controller.GetProxCodigo("AVALIACAOMAQUINA", "CODIGO");
                AvaliacaoMaquina.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                AvaliacaoMaquina.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
            }
            base.SaveChanges(AvaliacaoMaquina);
        }
    }

}
