/*
 * Data access for CLASSESDESERVICOSGRUPOEMPRESARIAL, rows that hang off a CLASSESDESERVICOS id.
 * They are read by that parent id, singly or as an async list, or by a list of parent ids. Rows
 * are saved, removed, or fetched by their own id through the AbstractDAO base.
 * PossuiCodigoIntegracaoIgual checks whether another row under the same parent already uses an
 * integration code.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
    public class ClassesDeServicosGrupoEmpresarialDAO : AbstractDAO<ClassesDeServicosGrupoEmpresarial>
    {
        public ClassesDeServicosGrupoEmpresarialDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        { }

        /// <summary>
        /// The parameter here is the parent service-class id, not this table's own key. So the
        /// filter returns every row under that parent, and a null argument returns the whole table.
        /// </summary>
        private void PreparaSQLGet(ISQLQuery oSQL, long? IDClassesDeServicos = null)
        {
            oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                            FROM CLASSESDESERVICOSGRUPOEMPRESARIAL
                           WHERE 1 = 1 ";

            if (IDClassesDeServicos != null)
            {
                oSQL.SQL += " AND IDCLASSESDESERVICOS = @IDCLASSESDESERVICOS";
                oSQL.ParamByName["IDCLASSESDESERVICOS"] = IDClassesDeServicos;
            }
        }
        /// <summary>
        /// Returns all rows for one parent id. The result is an empty list when the parent has
        /// none.
        /// </summary>
        public List<ClassesDeServicosGrupoEmpresarial> GetPorIDClassesDeServicos(long IDClassesDeServicos)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDClassesDeServicos);
                return oSQL.Open<ClassesDeServicosGrupoEmpresarial>();
            }
        }
        /// <summary>
        /// Builds an IN list from the parent ids as literal numbers. For example [4, 9] gives
        /// IN(4,9), and rows under either parent are returned.
        /// </summary>
        public List<ClassesDeServicosGrupoEmpresarial> GetListByListIDClassesDeServicos(List<long> ListIDClassesDeServicos)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CLASSESDESERVICOSGRUPOEMPRESARIAL
                                WHERE IDCLASSESDESERVICOS IN({string.Join(",", ListIDClassesDeServicos)})";

                return oSQL.Open<ClassesDeServicosGrupoEmpresarial>();
            }
        }

        /// <summary>
        /// Async form of GetPorIDClassesDeServicos. It uses the same SQL through PreparaSQLGet.
        /// </summary>
        public async Task<List<ClassesDeServicosGrupoEmpresarial>> GetPorIDClassesDeServicosAsync(long IDClassesDeServicos)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                PreparaSQLGet(oSQL, IDClassesDeServicos);
                return await oSQL.OpenAsync<ClassesDeServicosGrupoEmpresarial>(false);
            }
        }

        /// <summary>
        /// Unlike the list methods above, this fetches a single row by this table's own primary
        /// key.
        /// </summary>
        public ClassesDeServicosGrupoEmpresarial Get(long IDClassesDeServicosGrupoEmpresarial) => GetGeneric(IDClassesDeServicosGrupoEmpresarial);

        public async Task Salvar(ClassesDeServicosGrupoEmpresarial ClassesDeServicosGrupoEmpresarial) => await SaveChangesAsync(ClassesDeServicosGrupoEmpresarial);

        public void Remover(long IDClassesDeServicosGrupoEmpresarial) => Remove(IDClassesDeServicosGrupoEmpresarial);
        /// <summary>
        /// Returns true when a different row under the same parent has the same integration code,
        /// ignoring case. The row's own id is excluded, so re-saving it unchanged does not count as
        /// a match. Both sides are uppercased before ILIKE compares them. For example, codes "abc"
        /// and "ABC" under parent 2 match. CodigoDeIntegracao must not be null because ToUpper is
        /// called on it.
        /// </summary>
        public async Task<bool> PossuiCodigoIntegracaoIgual(ClassesDeServicosGrupoEmpresarial ClassesDeServicosGrupoEmpresarial)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                oSQL.SQL = $@"SELECT 
                              {GetStringPersistableAttributes()} 
                              FROM CLASSESDESERVICOSGRUPOEMPRESARIAL 
                              WHERE IDCLASSESDESERVICOS = @IDCLASSESDESERVICOS AND IDCLASSESDESERVICOSGRUPOEMPRESARIAL <> @IDCLASSESDESERVICOSGRUPOEMPRESARIAL AND UPPER(CODIGODEINTEGRACAO) ILIKE @CODIGODEINTEGRACAO";
                oSQL.ParamByName["IDCLASSESDESERVICOS"] = ClassesDeServicosGrupoEmpresarial.IDClassesDeServicos;
                oSQL.ParamByName["IDCLASSESDESERVICOSGRUPOEMPRESARIAL"] = ClassesDeServicosGrupoEmpresarial.IDClassesDeServicosGrupoEmpresarial;
                oSQL.ParamByName["CODIGODEINTEGRACAO"] = ClassesDeServicosGrupoEmpresarial.CodigoDeIntegracao.ToUpper();

                return (await oSQL.OpenAsync<ClassesDeServicosGrupoEmpresarial>(false)).Any();
            }
        }
    }
}
