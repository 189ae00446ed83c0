/*
 * Saves and looks up Local records, either in the SQLite database through LocalRepository or in
 * the in-memory list on RegraParceiro.parceiro. Saving turns decimal commas in coordinates into
 * dots, and a database insert can also create a user or region link. Both methods report failures
 * as tuple flags and messages instead of throwing, and send caught exceptions to
 * DCUtils.EnviaInsights. A lookup falls back to the database when the memory list lacks the
 * record.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using com.pelnedex.crm.arquitetura.repository.usuariolocal;
using com.pelnedex.crm.domain.local;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.domain.usuariolocal;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.regras.parceiro;
using CRM_Mobile.Domain;
using com.pelnedex.crm.arquitetura.repository.local;

namespace com.pelnedex.crm.arquitetura.regras.local
{
	public class RegraLocal
	{
		private static LocalRepository localRep = LocalRepository.Instance;
		private static UsuarioLocalRepository UsuarioLocalRep = UsuarioLocalRepository.Instance;

		public static Local local = new Local();

		/// <summary>
		/// The second item holds null on success. regraConsultaRegiao 3 links a newly inserted
		/// local to the current user, 2 links it to local.RegiaoRegiaoLocal, and any other value
		/// adds no link.
		/// </summary>
		public static Tuple<bool, string> SalvarOuAtualizar(Local local, bool emMemoria = false, bool? novo = null, int regraConsultaRegiao = 3)
		{
			// A value like "-23,55" becomes "-23.55".
			if (!local.latitude.IsNullOrEmpty())
			{
				local.latitude = local.latitude.Replace(",", ".");
			}

			if (!local.longitude.IsNullOrEmpty())
			{
				local.longitude = local.longitude.Replace(",", ".");
			}

			try
			{
				if (!emMemoria)
				{
					// inseri ou atualiza no banco SQLite
					DCTipoOperacao opr = (novo ?? local.idLocal == 0) ? DCTipoOperacao.inserir : DCTipoOperacao.editar;

					// The operation is decided before this call overwrites idLocal. An explicit
					// novo takes precedence over the idLocal == 0 test.
					local.idLocal = localRep.InsertOrUpdateLocal(local, novo);

					// A returned id of 0 means the repository did not save the record.
					if (local.idLocal == 0)
					{
						string msg = "Erro ao salvar local, tente novamente";

						return new Tuple<bool, string>(false, msg);
					}

					if (opr == DCTipoOperacao.inserir)
					{
						if (regraConsultaRegiao == 3)
						{

							// The start date is the context's current day at midnight, with the
							// time part dropped.
							var loc = new UsuarioLocal
							{
								idUsuario = MobileContext.Instance.getIdUsuario(),
								idLocal = local.idLocal,
								dataInicioVigencia = new DateTime(Contexto.Instance.DataHoraAtual.Year, Contexto.Instance.DataHoraAtual.Month, Contexto.Instance.DataHoraAtual.Day)
							};

							if (!UsuarioLocalRep.InsertOrUpdateUsuarioLocal(loc))
							{
								string msg = "Erro ao salvar associação com Usuário, tente novamente";

								return new Tuple<bool, string>(false, msg);
							}
						}

						// Inseri a associação do local na respectiva regiao 
						if (regraConsultaRegiao == 2)
						{
							if (!UsuarioLocalRep.InsertRegiaoLocal(local.idLocal, local.RegiaoRegiaoLocal, DateTime.Now))
							{
								string msg = "Erro ao salvar associação de Local com Região, tente novamente";

								return new Tuple<bool, string>(false, msg);
							}
						}
					}
				}
				else
				{
					// Loads the partner's list from the database on first use. A null idParceiro
					// makes .Value throw, and that exception is caught below.
					if (RegraParceiro.parceiro.listLocal == null)
					{
						RegraParceiro.parceiro.listLocal = localRep.findLocaisPorParceiro(local.idParceiro.Value, false);
					}

					if (local.idLocal == 0)		//Inserir novo
					{
						// A new record gets its id from the "LOCAL" sequence and is flagged as
						// new.
						local.idLocal = DralaTra.getInstance().getNextID("LOCAL");

						local.novo = true;

						RegraParceiro.parceiro.listLocal.Add(local);
					}
					else 					//Altera na memoria
					{
						local.alterado = true;

						// Swaps the entry with the same id and then sorts the list by idLocal.
						// With no match, Remove(null) removes nothing, so the local is only added.
						RegraParceiro.parceiro.listLocal.Remove(RegraParceiro.parceiro.listLocal.Where(plocal => plocal.idLocal == local.idLocal).FirstOrDefault());
						RegraParceiro.parceiro.listLocal.Add(local);

						RegraParceiro.parceiro.listLocal = RegraParceiro.parceiro.listLocal.OrderBy(s => s.idLocal).ToList();
					}
				}
			}
			catch (Exception e)
			{
				DCUtils.EnviaInsights(e, "Erro no método SalvarOuAtualizar");
				return new Tuple<bool, string>(false, e.Message);
			}

			return new Tuple<bool, string>(true, null);

		}

		public static Tuple<Local, bool, string> FindLocal(long idLocal, bool emMemoria = false)
		{
			string msgRegistroNaoEncontrado = "Registro não encontrado";
			Local local = null;

			try
			{
				if (!emMemoria)
				{
					local = localRep.GetPorID(idLocal);
				}
				else if (RegraParceiro.parceiro.listLocal != null)
				{
					local = RegraParceiro.parceiro.listLocal.Where(s => s.idLocal == idLocal).FirstOrDefault();
				}

				// Also reached when emMemoria is false and the first query found nothing, which
				// queries the database again.
				if (local == null)
				{
					local = localRep.GetPorID(idLocal);
				}
			}
			catch (Exception e)
			{
				DCUtils.EnviaInsights(e, "Erro no método FindLocal");
				return new Tuple<Local, bool, string>(local, false, e.Message);
			}

			return new Tuple<Local, bool, string>(local, (local != null), local != null ? null : msgRegistroNaoEncontrado);
		}
	}
}
