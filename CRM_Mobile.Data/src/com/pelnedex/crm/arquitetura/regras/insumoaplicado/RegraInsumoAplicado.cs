/*
 * Saves, finds and flags for deletion applied-input records, either through
 * InsumoAplicadoRepository or in the list held on the current service record in
 * RegraAtendimento.atendimento, chosen per call by emMemoria. In-memory saves take new ids from
 * DralaTra, stamp the current user and mark novo, while edits replace the matching entry and mark
 * alterado. Deletion in memory only sets excluido. Errors are reported through
 * DCUtils.EnviaInsights and returned as a false flag with the exception message. Two pure helpers
 * compute total quantity and units per application from area and dose.
 */
using System;
using com.pelnedex.crm.domain.insumoaplicado;
using com.pelnedex.crm.arquitetura.cm.geral;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.insumoaplicado;
using com.pelnedex.crm.arquitetura.repository.atendimentoprodutor;

namespace com.pelnedex.crm.arquitetura.regras.insumoaplicado
{
	public class RegraInsumoAplicado
	{
		static InsumoAplicadoRepository insumoAplicadoDAO = InsumoAplicadoRepository.Instance;
		static AtendimentoProdutorRepository atendimentoProdutorDAO = AtendimentoProdutorRepository.Instance;

		/// <summary>
		/// When novo is given, it decides insert versus update on the database path instead of the
		/// id-zero check. The in-memory path ignores it.
		/// </summary>
		public static Tuple<bool, string> SalvarOuAtualizar(InsumoAplicado insumoAplicado, bool emMemoria = false, bool? novo = null)
		{
			try
			{
				if (!emMemoria)
				{

					if ((novo ?? insumoAplicado.idinsumoaplicado == 0))

					{
						long? newId = insumoAplicadoDAO.insertInsumoAplicado(insumoAplicado);

						// When the insert yields no id, the record keeps its current id.
						if (newId.HasValue)
						{
							insumoAplicado.idinsumoaplicado = newId.Value;
						}
					}
					else
					{
						insumoAplicadoDAO.updateInsumoAplicado(insumoAplicado);
					}
				}
				else
				{
					if (insumoAplicado.idinsumoaplicado == 0)
					{
						// In-memory records take ids from DralaTra, so they can be told apart
						// before any insert.
						insumoAplicado.idinsumoaplicado = DralaTra.getInstance().getNextID("INSUMOAPLICADO");
						insumoAplicado.novo = true;
						// Only new in-memory records get the current user's name; edits keep
						// whatever value the record already has.
						insumoAplicado.UsuarioAtendimento = MobileContext.Instance.getUsuarioNome();
						if (regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado == null)
						{
							regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado = new List<InsumoAplicado>() { insumoAplicado };
						}
						else
						{
							regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado.Add(insumoAplicado);
                        }
                    }
                    else
                    {
                        insumoAplicado.alterado = true;

                        regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado.Remove(
                            regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado.Where(s => s.idinsumoaplicado == insumoAplicado.idinsumoaplicado).FirstOrDefault());

                        regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado.Add(insumoAplicado);


                        // This list is kept ordered by id only, with no date sort.
                        regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado = regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado.OrderBy(s => s.idinsumoaplicado).ToList();
                    }
				}
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex, "Erro no método SalvarOuAtualizar");
				return Tuple.Create(false, ex.Message);
			}

			return Tuple.Create(true, (string)null);
		}

		/// <summary>
		/// Returns (record, found, message), with "Registro não encontrado" when nothing matches.
		/// </summary>
		public static Tuple<InsumoAplicado, bool, string> findInsumoAplicado(long idInsumoAplicado, bool emMemoria = false)
		{
			string errorMessage = "Registro não encontrado";
			InsumoAplicado insumoAplicado = null;

			try
			{
				if (!emMemoria)
				{
					// The lookup is scoped to the current service record's idParceiro as well as
					// the id.
					insumoAplicado = insumoAplicadoDAO.findInsumoAplicado(regras.atendimento.RegraAtendimento.atendimento.idParceiro, idInsumoAplicado);
				}
				else if (regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado != null)
				{
					// Returns the list entry itself, not a copy, so changes to the result alter
					// the in-memory list directly.
					insumoAplicado = regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado.Where(s => s.idinsumoaplicado == idInsumoAplicado).FirstOrDefault();
				}
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex, "Erro no método findInsumoAplicado");
				return Tuple.Create(insumoAplicado, false, ex.Message);
			}

			return Tuple.Create(insumoAplicado, insumoAplicado != null, insumoAplicado != null ? null : errorMessage);

		}

		public static Tuple<bool, string> Excluir(long idInsumoAplicado, bool emMemoria = false)
		{
			string errorMessage = "Registro não encontrado";

			bool ok = false;
			try
			{
				if (!emMemoria)
				{
					ok = insumoAplicadoDAO.deleteInsumoAplicado(idInsumoAplicado);
				}
				else if (regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado != null)
				{
					InsumoAplicado insumoAplicado = regras.atendimento.RegraAtendimento.atendimento.listInsumoAplicado.Where(s => s.idinsumoaplicado == idInsumoAplicado).FirstOrDefault();
					ok = (insumoAplicado != null);

					// The entry stays in the list and is only flagged, so the list still holds the
					// record.
					if (ok) insumoAplicado.excluido = true;
				}
			}
			catch (Exception ex)
			{
				DCUtils.EnviaInsights(ex, "Erro no método Excluir");
				return Tuple.Create(false, ex.Message);
			}

			return Tuple.Create(ok, ok ? null : errorMessage);

		}

        public static bool InsumoPulverizado(long idinsumoaplicado)
        {
            return insumoAplicadoDAO.insumoPulverizado(idinsumoaplicado);
        }

        /// <summary>
        /// Any non-positive area or dose yields 0. For example, area 10 and dose 2 give 20.
        /// </summary>
        public static decimal CalculaTotal(decimal area, decimal dose)
        {
            if (area <= 0 || dose <= 0) return 0;

            return area * dose;
        }

        public static decimal CalculaNroUnidades(decimal area, decimal dose, decimal qtdaplicacao)
        {
            // A zero or negative number of applications is treated as 1. For example, area 10,
            // dose 2 and 4 applications give 20 / 4 = 5.
            qtdaplicacao = (qtdaplicacao <= 0 ? 1 : qtdaplicacao);

            if (area <= 0 || dose <= 0) return 0;

            return (area * dose) / qtdaplicacao;
        }
	}
}
