/*
 * Saves and deletes machine hour-meter readings, keeping the in-memory list on
 * RegraMaquina.maquina and the machine's own horimetro value in step. A repository save recomputes
 * the machine's reading from its newest non-excluded entry. In-memory saves assign IDs and set
 * novo or alterado. A delete is refused while any later reading exists, and afterwards the
 * machine's reading is recomputed.
 */
using System;
using System.Linq;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquina;
using CRM_Mobile.Data.com.pelnedex.arquitetura.repository.maquinahorimetro;
using com.pelnedex.crm.arquitetura.cm.geral;

namespace CRM_Mobile.Data.com.pelnedex.arquitetura.regras.maquinahorimetro
{
	public class RegraMaquinaHorimetro
	{
		private static MaquinaHorimetroRepository maquinaHorimetroDAO = MaquinaHorimetroRepository.Instance;

		public static Tuple<bool, string> SalvarOuAtualizar(global::com.pelnedex.crm.domain.maquinahorimetro.MaquinaHorimetro maquinaHorimetro, bool emMemoria = false)
		{
			try
			{
				// The repository path does not change the list, so the recomputation uses the list
				// as it already stands.
				if (!emMemoria)
				{
					maquinaHorimetroDAO.Salvar(maquinaHorimetro);
					AtualizarHorimetroMaquina(maquinaHorimetro);
				}
				else if (maquinaHorimetro.idMaquinaHorimetro == 0)
				{
					maquinaHorimetro.idMaquinaHorimetro = DralaTra.getInstance().getNextID("MAQUINAHORIMETRO");
					maquinaHorimetro.novo = true;

					if (global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro == null)
					{
						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro = new System.Collections.Generic.List<global::com.pelnedex.crm.domain.maquinahorimetro.MaquinaHorimetro>() { maquinaHorimetro };
					}
					else
					{
						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro.Add(maquinaHorimetro);
					}
				}
				else
				{
					maquinaHorimetro.alterado = true;

					global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro.Remove(global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro.Where(s => s.idMaquinaHorimetro == maquinaHorimetro.idMaquinaHorimetro).FirstOrDefault());
					global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro.Add(maquinaHorimetro);
					global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro = global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro.OrderBy(s => s.idMaquinaHorimetro).ToList();
				}
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar", null, null);
				return new Tuple<bool, string>(false, ex.Message);
			}

			return new Tuple<bool, string>(true, null);
		}

		/// <summary>
		/// Atualiza o horimetro no cadastro de maquina
		/// </summary>
		private static void AtualizarHorimetroMaquina(global::com.pelnedex.crm.domain.maquinahorimetro.MaquinaHorimetro maquinaHorimetro)
		{
			// Does nothing when the reading list is null.
			if (global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro != null)
			{
				// Stays "0" when the machine has no remaining readings, so its horimetro becomes
				// 0.
				var horimetroReplace = "0";
				// Strips every non-digit character, so "1.234,5" becomes "12345": separators are
				// removed, not read as decimals. A reading with no digits leaves an empty string,
				// which Convert.ToDecimal rejects with a FormatException.
				var regexSoNumero = new System.Text.RegularExpressions.Regex("[^\\d]");

				// Keeps this machine's readings that are not excluido, newest dataHoraCadastro
				// first, so the first one is the current reading.
				var listaHorimetro = (from hor in global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro where hor.idMaquina == maquinaHorimetro.idMaquina && !hor.excluido orderby hor.dataHoraCadastro descending select hor).ToList();
				if (listaHorimetro != null && listaHorimetro.Count > 0)
				{
					horimetroReplace = regexSoNumero.Replace(listaHorimetro.FirstOrDefault().horimetro, "");
				}

				// The machine is looked up in RegraParceiro.parceiro.listMaquina. If it is not
				// there, the result is null, the next line throws, and the exception reaches the
				// caller's catch.
				var maquinaCadastro = (from s in global::com.pelnedex.crm.arquitetura.regras.parceiro.RegraParceiro.parceiro.listMaquina where s.idMaquina == maquinaHorimetro.idMaquina select s).FirstOrDefault();
				maquinaCadastro.horimetro = System.Convert.ToDecimal(horimetroReplace);

				// Persists the updated machine through its own rule with emMemoria false.
				global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.SalvarOuAtualizar(maquinaCadastro, false);
			}
		}

		public static Tuple<bool, string> Excluir(long idMaquinaHorimetro, bool emMemoria=false)
		{
			string erro = "Registro não encontrado";
			bool ret = false;
			try
			{
				if (global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro != null)
				{
					var maquina = (from s in global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro where s.idMaquinaHorimetro == idMaquinaHorimetro select s).FirstOrDefault();

					var horimetroApontamento = global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro.ToList();
					// Compares against every reading in the list, from any machine. If one is
					// newer than the target, the method returns without deleting, with success
					// true and a message asking to remove the newer records first. A target ID not
					// in a non-empty list leaves maquina null, throws here, and returns false.
					foreach (var horimetro in global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro)
					{
						if (maquina.dataHoraCadastro < horimetro.dataHoraCadastro)
						{
							return new Tuple<bool, string>(true, "Remova os registros mais recentes para que seja possível remover o solicitado.");
						}
					}

					ret = maquinaHorimetroDAO.Excluir(idMaquinaHorimetro);
					// horimetroApontamento is a copy built by ToList and is never null, so ret
					// equals the repository result.
					ret = ret && horimetroApontamento != null;

					if (ret)
					{
						global::com.pelnedex.crm.arquitetura.regras.maquina.RegraMaquina.maquina.listMaquinaHorimetro.Remove(maquina);
					}

					// The recomputation runs whether or not the delete succeeded.
					AtualizarHorimetroMaquina(maquina);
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
