/*
 * Lists vehicles for the current session, scoped by company, branch or user, with a selector
 * string choosing the scope. GetListVeiculos opens one query, lets the matching static helper set
 * its SQL and parameters, then runs it. The scope ids come from Contexto.Instance and not from
 * arguments, so the result depends on who is logged in. Each query returns id, plate, model and
 * code, plus the plate again aliased as DESCRICAO, ordered by plate.
 */
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class VeiculoDAO : AbstractDAO<Veiculo>
	{
		public VeiculoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

		/// <summary>
		/// EMPRESA, FILIAL and USUARIO are matched exactly, case included. Any other value returns
		/// null rather than an empty list, so callers must check for null. DataSaida is ignored
		/// under EMPRESA.
		/// </summary>
		public List<Veiculo> GetListVeiculos(DateTime? DataSaida, string EXIBIR_VEICULO_POR)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
			{
				switch (EXIBIR_VEICULO_POR)
				{
					case "EMPRESA":
						PreparaSQLGetListPorEmpresa(oSQL);
						break;
					case "FILIAL":
						PreparaSQLGetListPorFilial(DataSaida, oSQL);
						break;
					case "USUARIO":
						PreparaSQLGetListPorUsuario(DataSaida, oSQL);
						break;
					default:
						return null;
				}

				return oSQL.Open<Veiculo>();
			}
		}

		/// <summary>
		/// Keeps the user's vehicle links whose DATA is on or after DataSaida or whose DATA is
		/// NULL. The user id is read from Contexto.Instance.IDUsuario.
		/// </summary>
		private static void PreparaSQLGetListPorUsuario(DateTime? DataSaida, ISQLQuery oSQL)
		{
			string sSQL = @"SELECT VEICULO.IDVEICULO, 
	                                        VEICULO.PLACA,
	                                        VEICULO.PLACA AS DESCRICAO, 
	                                        VEICULO.MODELO, 
	                                        VEICULO.CODIGO 
	                                FROM VEICULO 
	                                INNER JOIN USUARIOVEICULO UV ON VEICULO.IDVEICULO = UV.IDVEICULO  
	                                WHERE UV.IDUSUARIO = @IDUSUARIO 
	                                    AND (DATA >= @DATA OR DATA IS NULL)
	                                ORDER BY PLACA";
			oSQL.SQL = sSQL;
			oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
			oSQL.ParamByName["DATA"] = DataSaida;
		}

		public async Task<Veiculo> GetAsync(long IDVeiculo)
		{
			return await GetGenericAsync(IDVeiculo);
		}

		/// <summary>
		/// Same date rule as the per-user query, applied to DATATRANSFERENCIA, for the session's
		/// branch in Contexto.Instance.IDFilial.
		/// </summary>
		private static void PreparaSQLGetListPorFilial(DateTime? DataSaida, ISQLQuery oSQL)
		{
			string sSQL = @"SELECT VEICULO.IDVEICULO,
	                                        VEICULO.PLACA,
	                                        VEICULO.PLACA AS DESCRICAO,
	                                        VEICULO.MODELO,
	                                        VEICULO.CODIGO
	                                FROM VEICULO 
	                                INNER JOIN VEICULOFILIAL ON VEICULO.IDVEICULO = VEICULOFILIAL.IDVEICULO
	                                WHERE VEICULOFILIAL.IDFILIAL = @IDFILIAL
	                                    AND (DATATRANSFERENCIA >= @DATA OR DATATRANSFERENCIA IS NULL)
	                                ORDER BY PLACA";
			oSQL.SQL = sSQL;
			oSQL.ParamByName["IDFILIAL"] = Contexto.Instance.IDFilial;
			oSQL.ParamByName["DATA"] = DataSaida;
		}

		/// <summary>
		/// Only active company links count, and no date filter applies. The company id comes from
		/// Contexto.Instance.ContextoSessao.
		/// </summary>
		private static void PreparaSQLGetListPorEmpresa(ISQLQuery oSQL)
		{
			string sSQL = @"SELECT VEICULO.IDVEICULO,
	                                        VEICULO.PLACA,
	                                        VEICULO.PLACA AS DESCRICAO,
	                                        VEICULO.MODELO,
	                                        VEICULO.CODIGO
	                                FROM VEICULO 
	                                INNER JOIN VEICULOEMPRESA ON VEICULOEMPRESA.IDVEICULO = VEICULO.IDVEICULO
	                                WHERE VEICULOEMPRESA.IDEMPRESA = @IDEMPRESA
	                                    AND VEICULOEMPRESA.ATIVO = 1 
	                                ORDER BY VEICULO.PLACA";

			oSQL.SQL = sSQL;
			oSQL.ParamByName["IDEMPRESA"] = Contexto.Instance.ContextoSessao.IDEmpresa;
		}
	}
}
