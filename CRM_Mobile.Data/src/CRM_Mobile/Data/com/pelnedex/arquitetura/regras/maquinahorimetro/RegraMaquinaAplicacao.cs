/*
 * Saves and deletes machine application-equipment records either in the in-memory list on
 * RegraMaquina.maquina (emMemoria true) or through the repository. In-memory saves assign IDs and
 * set novo or alterado. In-memory deletes only set excluido, and a repository delete then drops
 * every excluido entry from the list. Results are (success, message) tuples, and exceptions are
 * reported and returned as false with their message.
 */
using System;
using System.Linq;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.maquinahorimetro
{
	public class RegraMaquinaAplicacao
	{
		private static MaquinaAplicacaoEquipamentoRepository maquinaAplicacaoDAO = MaquinaAplicacaoEquipamentoRepository.Instance;

		public static Tuple<bool, string> SalvarOuAtualizar(global::com.pelnedex.crm.domain.maquinaaplicacaoequipamento.MaquinaAplicacaoEquipamento maquinaAplicacao, bool emMemoria = false)
		{
			try
			{
				// In memory, an ID of -1 takes the next "MAQUINAAPLICACAOEQUIPAMENTO" ID and is
				// appended as novo. Any other ID is flagged alterado, replaces the entry with the
				// same ID, and the list is re-sorted by ID into a new list.
				if (emMemoria)
				{
					if (maquinaAplicacao.idMaquinaAplicacaoEquipamento == -1)
					{
						maquinaAplicacao.idMaquinaAplicacaoEquipamento = DralaTra.getInstance().getNextID("MAQUINAAPLICACAOEQUIPAMENTO");
						maquinaAplicacao.novo = true;

						if (global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento == null)
						{
							global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento = new System.Collections.Generic.List<global::com.pelnedex.crm.domain.maquinaaplicacaoequipamento.MaquinaAplicacaoEquipamento>() { maquinaAplicacao };
						}
						else
						{
							global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Add(maquinaAplicacao);
						}
					}
					else
					{
						maquinaAplicacao.alterado = true;

						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Remove(global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Where(s => s.idMaquinaAplicacaoEquipamento == maquinaAplicacao.idMaquinaAplicacaoEquipamento).FirstOrDefault());
						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Add(maquinaAplicacao);
						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento = global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.OrderBy(s => s.idMaquinaAplicacaoEquipamento).ToList();
					}
				}
				else
				{
					// The repository path leaves the in-memory list as it is.
					maquinaAplicacaoDAO.Salvar(maquinaAplicacao);
				}
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar", null, null);
				return new Tuple<bool, string>(false, ex.Message);
			}

			return new Tuple<bool, string>(true, null);
		}

		public static Tuple<bool, string> Excluir(long idMaquinaAplicacao, bool emMemoria=false)
		{
			string erro = "Registro não encontrado";
			bool ret = false;
			try
			{
				// With a null list nothing is deleted, and the result is (false, "Registro não
				// encontrado").
				if (global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento != null)
				{
					if (emMemoria)
					{
						// If no entry has this ID, FirstOrDefault yields null, the assignment
						// throws, and the catch returns false with the exception message.
						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Where(s => s.idMaquinaAplicacaoEquipamento == idMaquinaAplicacao).FirstOrDefault().excluido = true;
					}
					else
					{
						// ret becomes true whenever the list exists, whatever this call returns.
						maquinaAplicacaoDAO.Excluir(idMaquinaAplicacao);
						// Rebuilds the list keeping only entries not flagged excluido, which also
						// drops entries flagged by earlier in-memory deletes.
						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento = global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaAplicacaoEquipamento.Where(x => !x.excluido).ToList();
					}
					ret = true;
				}
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex, "Erro no método Excluir", null, null);
				return new Tuple<bool, string>(false, ex.Message);
			}

			return new Tuple<bool, string>(ret, ret ? null : erro);
		}
	}
}
