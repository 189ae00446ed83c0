/*
 * Stores activity planners in PLANEJADORDEATIVIDADES through four operations: a listing that
 * filters by ID only when one is given, a lookup by ID, a save that gives a new ID to planners not
 * yet stored, and a delete by ID. Lookup and save go through the base class helpers, while the
 * listing and the delete open their own queries on the DAO's TransactionDB. Salvar calls Get to
 * decide whether the planner already exists before saving it.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    public class PlanejadorDeAtividadesDAO : AbstractDAO<PlanejadorDeAtividades>
    {
        public PlanejadorDeAtividadesDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        public List<PlanejadorDeAtividades> GetListaPlanejadorDeAtividades(long? IDPlanejadorDeAtividades)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // A null ID leaves out the WHERE clause and lists every planner, while any value,
                // including 0, filters to that ID. The parameter is bound only in that case, so
                // the SQL and its parameters agree. For example, null gives "SELECT * FROM
                // PlanejadorDeAtividades " with no parameter.
                var condicao = IDPlanejadorDeAtividades == null ? "" : " WHERE IDPlanejadorDeAtividades = @IDPLANEJADORDEATIVIDADES";
                oSQL.SQL = $"SELECT * FROM PlanejadorDeAtividades " + condicao;
                if (IDPlanejadorDeAtividades != null)
                    oSQL.ParamByName["IDPLANEJADORDEATIVIDADES"] = IDPlanejadorDeAtividades.Value;
                return oSQL.Open<PlanejadorDeAtividades>();
            }
        }

        public PlanejadorDeAtividades Get(long IDPlanejadorDeAtividades)
        {
            return this.GetGeneric(IDPlanejadorDeAtividades);
        }

        public void Salvar(PlanejadorDeAtividades Planejador)
        {
            // A planner counts as new when Get finds no row for the ID it carries, and that ID is
            // then replaced by what GetNextID returns for the name PLANEJADORDEATIVIDADES. For
            // example, a planner carrying 0 with no row 0 gets a fresh ID. One carrying 5 while
            // row 5 exists keeps 5 and goes to SaveChanges unchanged.
            if (Get(Planejador.IDPlanejadorDeAtividades) == null)
            {
                Planejador.IDPlanejadorDeAtividades = this.Controller.GetNextID(nameof(PlanejadorDeAtividades).ToUpper(), "");
            }

            this.SaveChanges(Planejador);
        }

        public void Deletar(long IDPlanejadorDeAtividades)
        {
            using (var oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                // This removes only the planner row, and its rows in PLANEJADORDEATIVIDADESFILTRO
                // are left alone.
                // PlanejadorDeAtividadesFiltroDAO.ExcluirRemoveByIDPlanejadorDeAtividades deletes
                // those. An ID with no row deletes nothing, and the affected-row count from
                // ExecSQL is not checked.
                oSQL.SQL = $"DELETE FROM PLANEJADORDEATIVIDADES WHERE IDPLANEJADORDEATIVIDADES = @IDPLANEJADORDEATIVIDADES";
                oSQL.ParamByName["IDPLANEJADORDEATIVIDADES"] = IDPlanejadorDeAtividades;
                oSQL.ExecSQL();
            }
        }

        private bool Inserir(PlanejadorDeAtividades Planejador)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"INSERT
                                    INTO PLANEJADORDEATIVIDADES (IDPLANEJADORDEATIVIDADES,						                                                            
		                                          CODIGO,
		                                          DESCRICAO)
	                              VALUES (@IDPLANEJADORDEATIVIDADES,
	                                      @CODIGO,
	                                      @DESCRICAO
                                            )";
                oSQL.ParamByName["IDPLANEJADORDEATIVIDADES"] = Planejador.IDPlanejadorDeAtividades;
                oSQL.ParamByName["CODIGO"] = Planejador.Codigo;
                oSQL.ParamByName["DESCRICAO"] = Planejador.Descricao;

                return oSQL.ExecSQL() == 1;
            }
        }

        private bool Atualizar(PlanejadorDeAtividades Planejador)
        {
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(this.TransactionDB, true))
            {
                oSQL.SQL = @"UPDATE PLANEJADORDEATIVIDADES
                                                SET IDPLANEJADORDEATIVIDADES = @IDPLANEJADORDEATIVIDADES,						                                                            
		                                            CODIGO = @CODIGO,
		                                            DESCRICAO = @DESCRICAO
                                                  WHERE 	IDPLANEJADORDEATIVIDADES  =  @IDPLANEJADORDEATIVIDADES";
                oSQL.ParamByName["IDPLANEJADORDEATIVIDADES"] = Planejador.IDPlanejadorDeAtividades;
                oSQL.ParamByName["CODIGO"] = Planejador.Codigo;
                oSQL.ParamByName["DESCRICAO"] = Planejador.Descricao;

                return oSQL.ExecSQL() == 1;
            }
        }
    }
}
