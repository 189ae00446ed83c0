/*
 * Reads and writes loading-control records through the generic AbstractDAO base and adds two
 * custom SQL queries. Each query opens a fresh ISQLQuery on the DAO's TransactionDB, binds named
 * parameters and maps the rows to ControleCarregamento. Single reads and removal use the base
 * class's generic methods, while Salvar fills identity and audit fields on new records before
 * saving.
 */
using CRM.Entidades.entidades;
using CRM.DAO.interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.Entidades;

namespace CRM.DAO.dao
{
	public class ControleCarregamentoDAO : AbstractDAO<ControleCarregamento>
	{

		public int LimitResultados { get;  }
		public ControleCarregamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null, int LimitResultados = 0) : base(TransactionDB, Controller) 
		{ 
			this.LimitResultados = LimitResultados;
		}

		/// <summary>
		/// Returns the loading controls of one business group, reading every persistable column
		/// through the P alias and sorting rows by carrier description.
		/// </summary>
		public List<ControleCarregamento> GetControleCarregamento(long IDGRUPOEMPRESARIAL)
        {
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("P")}
                               FROM CONTROLECARREGAMENTO P
                              WHERE IDGRUPOEMPRESARIAL = @IDGRUPOEMPRESARIAL
                              ORDER BY DESCRICAOTRANSPORTADORA";

				oSQL.ParamByName["IDGRUPOEMPRESARIAL"] = IDGRUPOEMPRESARIAL;

				return oSQL.Open<ControleCarregamento>();
			}
		}

        public async Task<List<ControleCarregamento>> GetControleCarregamentoPorIdParceiroAsync(long idParceiro)
        {            
            using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // Finds loading controls with status 1 that hold at least one item from an order
                // of the given partner. The joins return a control once per matching item, so
                // DISTINCT collapses the repeats. Only the ID and STATUS columns are selected, so
                // those are the only fields this query supplies.
                oSQL.SQL = $@"SELECT DISTINCT CC.IDCONTROLECARREGAMENTO,
                                CC.STATUS                               
                            FROM 
	                            CONTROLECARREGAMENTO CC
	                            INNER JOIN CONTROLECARREGAMENTOITEM CCI ON CC.IDCONTROLECARREGAMENTO = CCI.IDCONTROLECARREGAMENTO
	                            INNER JOIN PVPEDIDOITEM PVI ON PVI.IDPVPEDIDOITEM = CCI.IDPVPEDIDOITEM
	                            INNER JOIN PVPEDIDO ON PVPEDIDO.IDPVPEDIDO = PVI.IDPVPEDIDO	                            
                            WHERE
	                             PVPEDIDO.IDPARCEIRO = @IDPARCEIRO
	                             AND CC.STATUS = 1";

                oSQL.ParamByName["IDPARCEIRO"] = idParceiro;

                return await oSQL.OpenAsync<ControleCarregamento>(false);
            }
        }

        public ControleCarregamento Get(long IDControleCarregamento)
        {
			return GetGeneric(IDControleCarregamento);
		}
		public async Task<ControleCarregamento> GetAsync(long IDControleCarregamento)
        {
			return await GetGenericAsync(IDControleCarregamento);
		}

		public void Salvar(ControleCarregamento ControleCarregamento)
		{
			// A record that is not found yet gets its ID and a sequential code from the
			// controller, plus the current user, group, branch and timestamp. A record that
			// already exists keeps these values and is only saved.
			if (!GetGenericExists(ControleCarregamento))
			{
				ControleCarregamento.IDControleCarregamento = Controller.GetNextID("CONTROLECARREGAMENTO");
				ControleCarregamento.Codigo = (long)Controller.GetProxCodigo("CONTROLECARREGAMENTO", "CODIGO");

				ControleCarregamento.IDUsuario = Contexto.Instance.IDUsuario;
				ControleCarregamento.IDGrupoEmpresarial = Contexto.Instance.IDGrupoEmpresarial;
				ControleCarregamento.IDFilial = Contexto.Instance.IDFilial;
				ControleCarregamento.DataHoraCadastro = Contexto.Instance.DataHoraAtual;
			}

			SaveChanges(ControleCarregamento);
		}

		public void Remover(long ID)
		{
			Remove(ID);
		}
	}
}
