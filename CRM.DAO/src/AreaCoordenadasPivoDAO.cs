/*
 * Data access for AreaCoordenadasPivo rows, built on AbstractDAO. Each query opens its own SQL
 * object bound to the DAO's TransactionDB, selects the persistable columns, binds parameters and
 * maps the rows back to entities. Fetch by id, save and delete go through the base class.
 */
#pragma warning restore IDE0130 // Namespace does not match folder structure
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    public class AreaCoordenadasPivoDAO : AbstractDAO<AreaCoordenadasPivo>
    {

        public AreaCoordenadasPivoDAO(interfaces.ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Returns the group's row with the highest IDAREACOORDENADASPIVO, or the default value
        /// when the group has none.
        /// </summary>
        public AreaCoordenadasPivo GetByIDGrupoEmpresarial(long IDGrupoEmpresarial)
        {
            using var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            PreparaSQLGet(IDGrupoEmpresarial, SQL, "C.IDGRUPOEMPRESARIAL");

            return SQL.OpenFirstOrDefault<AreaCoordenadasPivo>();
        }

        /// <summary>
        /// campoWhere is pasted into the SQL text rather than bound, so it must be a column name
        /// written in code and prefixed with the alias C. ORDER BY ... DESC LIMIT 1 keeps at most
        /// one row, the newest by id.
        /// </summary>
        private void PreparaSQLGet(long ID, interfaces.ISQLQuery oSQL, string campoWhere = "C.IDAREACOORDENADASPIVO")
        {
            oSQL.SQL = @"SELECT " + GetStringPersistableAttributes("C") + @"
                               FROM AREACOORDENADASPIVO C
                              WHERE " + campoWhere + " = @ID ORDER BY IDAREACOORDENADASPIVO DESC LIMIT 1";
            oSQL.ParamByName["ID"] = ID;
        }

        /// <summary>
        /// The group id comes from Contexto.Instance, not from a parameter. The query returns every
        /// matching row, with no ordering.
        /// </summary>
        public List<AreaCoordenadasPivo> GetListByGrupoEmpresarial()
        {
            using var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            SQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM AREACOORDENADASPIVO WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL";
            SQL.ParamByName["IDGRUPOEMPRESARIAL"] = Contexto.Instance.IDGrupoEmpresarial;

            return SQL.Open<AreaCoordenadasPivo>();
        }

        public AreaCoordenadasPivo GetAreaCoordenadasPivo(long IdAreaCoordenadasPivo)
        {
            return GetGeneric(IdAreaCoordenadasPivo);
        }
        /// <summary>
        /// The query has no ORDER BY, so when several rows share the IDTALHAOFISICO, the query does
        /// not fix which one is returned.
        /// </summary>
        public AreaCoordenadasPivo GetAreaCoordenadasPivoByIDTalhaoFisico(long IDTalhaoFisico)
        {
            using var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true);
            SQL.SQL = @"SELECT
	                        " + GetStringPersistableAttributes() + @"
                             FROM AREACOORDENADASPIVO WHERE IDTALHAOFISICO = @IDTALHAOFISICO";
            SQL.ParamByName["IDTALHAOFISICO"] = IDTalhaoFisico;

            return SQL.OpenFirstOrDefault<AreaCoordenadasPivo>();
        }

        public void Salvar(AreaCoordenadasPivo _AreaCoordenadasPivo)
        {
            SaveChanges(_AreaCoordenadasPivo);
        }
        public async Task SalvarAsync(AreaCoordenadasPivo _AreaCoordenadasPivo)
        {
            await SaveChangesAsync(_AreaCoordenadasPivo);
        }

        public void Excluir(long _IdAreaCoordenadasPivo)
        {
            Remove(_IdAreaCoordenadasPivo);
        }
    }
}
