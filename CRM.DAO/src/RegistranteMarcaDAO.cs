/*
 * Reads and writes REGISTRANTEMARCA rows, the brands linked to a registrant, on top of the
 * AbstractDAO base, which supplies SaveChanges, Remove and the column list. Salvar fills in
 * identity and ownership fields for new records before saving. Each query method opens a query
 * object on the DAO's TransactionDB, builds a SELECT from GetStringPersistableAttributes, and maps
 * the rows to RegistranteMarca. ExisteMesmaMarcaParaRegistrante runs a duplicate-name check within
 * one registrant that leaves out the record being checked.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.entidades;
using System.Collections.Generic; 
using System.Linq;

namespace CRM.DAO.dao
{
    public class RegistranteMarcaDAO : AbstractDAO<RegistranteMarca>
    {
        private readonly int LimitResultados;

        /// <summary>
        /// LimitResultados defaults to 0 when the caller passes no value.
        /// </summary>
        public RegistranteMarcaDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0)
            : base(TransactionDB, Controller)
        {
            this.LimitResultados = LimitResultados;
        }

        public void Salvar(RegistranteMarca RegistranteMarca)
        {
            // An ID of -1 marks a record that has not been stored yet. Only in that case are the
            // ID, creating user and business group filled in, so updates keep their stored values.
            if (RegistranteMarca.IDRegistranteMarca == -1)
            {
                RegistranteMarca.IDRegistranteMarca = Controller.GetNextID(RegistranteMarca.__TableName);
                RegistranteMarca.IDUsuarioCadastro = Contexto.Instance.IDUsuario;
                RegistranteMarca.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
            }

            SaveChanges(RegistranteMarca);
        }

        public void Excluir(long IDRegistranteMarca)
        {
            Remove(IDRegistranteMarca);
        }

        public List<RegistranteMarca> GetByIDRegistrante(long IDRegistrante)
        {
            // The using block disposes the query object after the list is returned.
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes("RM") +
                          @" FROM REGISTRANTEMARCA RM WHERE RM.IDREGISTRANTE = @IDREGISTRANTE";

                SQL.ParamByName["IDRegistrante"] = IDRegistrante;

                return SQL.Open<RegistranteMarca>();
            }
        }

        public List<RegistranteMarca> GetListByListIDRegistrante(List<long> ListIDRegistrante)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The IDs are joined straight into the SQL text, so [3, 7] gives "IN(3,7)".
                SQL.SQL = @"SELECT " + GetStringPersistableAttributes("RM") + @" 
                                FROM REGISTRANTEMARCA RM 
                                WHERE RM.IDREGISTRANTE IN(" + string.Join(",", ListIDRegistrante) + ")";
                return SQL.Open<RegistranteMarca>();
            }
        }

        public List<RegistranteMarca> GetListMarca(string pesquisa, long[] ListaIdsJaInseridos)
        {
            using (ISQLQuery SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                string idsNegados = string.Empty;
                // The exclusion filter is added only when the array has items, so an empty array
                // searches all brands.
                if (ListaIdsJaInseridos.Length > 0)
                {
                    idsNegados = " AND RM.IDREGISTRANTEMARCA NOT IN(" + string.Join(",", ListaIdsJaInseridos) + ")";
                }

                SQL.SQL = @"SELECT 
                                " + GetStringPersistableAttributes("RM") + @"
                              FROM 
                                    REGISTRANTEMARCA RM 
                              WHERE 
                                    UPPER(DESCRICAO) LIKE @PESQUISA
                                    " + idsNegados;

                // Matching is a case-insensitive substring search: "abc" becomes "%ABC%" and is
                // compared against UPPER(DESCRICAO).
                SQL.ParamByName["PESQUISA"] = "%" + pesquisa.ToUpper() + "%";

                return SQL.Open<RegistranteMarca>();
            }
        }

        public bool ExisteMesmaMarcaParaRegistrante(RegistranteMarca entity)
        {
            using (var SQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Excluding the entity's own IDREGISTRANTEMARCA means an edited record that keeps
                // its name does not count as a duplicate of itself.
                SQL.SQL = string.Format(
                        @"SELECT {0}
	                            FROM REGISTRANTEMARCA
                            WHERE 
                                UPPER(DESCRICAO) = UPPER(@DESCRICAO) AND 
                                IDREGISTRANTE = {1} AND
                                IDREGISTRANTEMARCA <> {2}",
                            GetStringPersistableAttributes(), entity.IDRegistrante, entity.IDRegistranteMarca);

                // A null description is sent as an empty string.
                SQL.ParamByName["DESCRICAO"] = entity.Descricao ?? string.Empty;

                // Returns true when at least one other row of the same registrant has the same
                // description, ignoring case.
                return SQL.Open<RegistranteMarca>().Count > 0;
            }
        }
    }
}
