/*
 * Builds a report of partners left without recent service, grouped per recipient user. The
 * container methods first load the active users whose current web profile is in the
 * comma-separated list under configuration key PERFIL_ACESSO_EMAIL_PARCEIRO. For each such user
 * they then run the hierarchy query, one user after another, and group its rows by subordinate
 * user. Recipients whose hierarchy yields no overdue partner are dropped. The synchronous and
 * asynchronous paths share the same SQL builders and differ only in how they open queries.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container.RelatorioParceirosSemAtendimento;
using CRM.Entidades.entidades;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CRM.DAO.dao
{
	public class ContainerRelatorioParceirosSemAtendimentoDAO : AbstractDAO<ContainerRelatorioParceirosSemAtendimento>
	{
		public ContainerRelatorioParceirosSemAtendimentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
					: base(TransactionDB, Controller)
		{
		}

		public List<RelatorioParceirosSemAtendimentoItem> GetListRelatorioParceirosSemAtendimentoItem(long IdUsuario, int Dias)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetParceirosSemAtendimento(oSQL, IdUsuario, Dias);

				// Groups the flat rows by subordinate user. The name comes from the group's first
				// row, which is consistent because every row in a group joins the same USUARIO
				// record. Each row becomes one partner entry with its latest service date, and no
				// rows give an empty list.
				var itens = (from x in oSQL.Open<EntidadeGetClassParceirosSemAtendimento>()
						 group x by x.IdUsuario into y


						 select new RelatorioParceirosSemAtendimentoItem()
						 {
							 IdUsuario = y.First().IdUsuario,
							 Nome = y.First().NomeUsuario,
							 ParceirosNaoAtendidos = y.Select(a => new RelatorioParceirosSemAtendimentoParceiros() { IdParceiro = a.IdParceiro, Nome = a.NomeParceiro, UltimoAtendimento = a.UltimoAtendimento }).ToList()
						 }).ToList();

				return itens;
			}
		}

		public async Task<List<RelatorioParceirosSemAtendimentoItem>> GetListRelatorioParceirosSemAtendimentoItemAsync(long IdUsuario, int Dias)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetParceirosSemAtendimento(oSQL, IdUsuario, Dias);

				var itens = (from x in await oSQL.OpenAsync<EntidadeGetClassParceirosSemAtendimento>(false)
						 group x by x.IdUsuario into y


						 select new RelatorioParceirosSemAtendimentoItem()
						 {
							 IdUsuario = y.First().IdUsuario,
							 Nome = y.First().NomeUsuario,
							 ParceirosNaoAtendidos = y.Select(a => new RelatorioParceirosSemAtendimentoParceiros() { IdParceiro = a.IdParceiro, Nome = a.NomeParceiro, UltimoAtendimento = a.UltimoAtendimento }).ToList()
						 }).ToList();

				return itens;
			}
		}

		public List<ContainerRelatorioParceirosSemAtendimento> GetListContainersRelatoriosParceirosSemAtendimento(int Dias)
		{
			List<Usuario> filiaisQueBuscarEmail = new List<Usuario>();
			List<ContainerRelatorioParceirosSemAtendimento> ContainersList = new List<ContainerRelatorioParceirosSemAtendimento>();
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetUsuarios(oSQL);
				 filiaisQueBuscarEmail = oSQL.Open<Usuario>() ;
			}
			foreach (var pesquisaEmail in filiaisQueBuscarEmail.ToList())
			{
				ContainerRelatorioParceirosSemAtendimento container = new ContainerRelatorioParceirosSemAtendimento();
				container.Usuario = pesquisaEmail;
				container.Itens = GetListRelatorioParceirosSemAtendimentoItem(pesquisaEmail.IDUsuario, Dias);
				ContainersList.Add(container);
			}
			// Users with no overdue partners are removed after the loop, so every returned
			// container holds at least one item.
			ContainersList = ContainersList.Where(x => x.Itens.Any()).ToList();
			return ContainersList;
		}

		public async Task<List<ContainerRelatorioParceirosSemAtendimento>> GetListContainersRelatoriosParceirosSemAtendimentoAsync(int Dias)
		{
			List<Usuario> filiaisQueBuscarEmail = new List<Usuario>();
			List<ContainerRelatorioParceirosSemAtendimento> ContainersList = new List<ContainerRelatorioParceirosSemAtendimento>();
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB))
			{
				PreparaSQLGetUsuarios(oSQL);
				filiaisQueBuscarEmail = await oSQL.OpenAsync<Usuario>(false);
			}

			foreach (var pesquisaEmail in filiaisQueBuscarEmail.ToList())
			{
				ContainerRelatorioParceirosSemAtendimento container = new ContainerRelatorioParceirosSemAtendimento();
				container.Usuario = pesquisaEmail;
				// Awaited inside the loop, so the per-user queries run one at a time, not
				// concurrently.
				container.Itens = await GetListRelatorioParceirosSemAtendimentoItemAsync(pesquisaEmail.IDUsuario, Dias);
				ContainersList.Add(container);
			}
			ContainersList = ContainersList.Where(x => x.Itens.Any()).ToList();
			return ContainersList;
		}

		private void PreparaSQLGetParceirosSemAtendimento(ISQLQuery oSQL,long IdUsuario,int Dias)
		{
			// The NOT IN subquery excludes any partner that has a service whose age in days, from
			// DATAINICIO to the current date, is below @DIAS. Example: with Dias 30, a service 10
			// days ago drops the partner, while a latest service 45 days ago keeps it with
			// ULTIMOATENDIMENTO set to that date. The inner join on ATENDIMENTO also leaves out
			// partners never serviced. U.ATIVO = 1 keeps only active users from the hierarchy
			// function.
			oSQL.SQL = @"SELECT P.IDPARCEIRO,P.NOME AS NOMEPARCEIRO,U.NOME AS NOMEUSUARIO, H.IDUSUARIO, MAX(A.DATAINICIO) AS ULTIMOATENDIMENTO
	                                FROM SP_USUARIOHIERARQUIA(@IDUSUARIO) H
	                                INNER JOIN VIEW_PARCEIROUSUARIO VPU ON H.IDUSUARIO = VPU.IDUSUARIO
	                                INNER JOIN PARCEIRO P ON VPU.IDPARCEIRO = P.IDPARCEIRO
	                                INNER JOIN ATENDIMENTO A ON P.IDPARCEIRO = A.IDPARCEIRO AND A.IDPARCEIRO NOT IN(
			                                SELECT IDPARCEIRO FROM ATENDIMENTO WHERE CEIL(DATE_PART('DAY', CURRENT_DATE::TIMESTAMP - CAST(DATAINICIO AS DATE)::TIMESTAMP)) < @DIAS)
	                                INNER JOIN USUARIO U ON U.IDUSUARIO = H.IDUSUARIO AND U.ATIVO = 1		
	                                GROUP BY  H.IDUSUARIO,P.IDPARCEIRO,U.NOME ";
			oSQL.ParamByName["IDUSUARIO"] = IdUsuario;
			oSQL.ParamByName["DIAS"] = Dias;
		}

		private void PreparaSQLGetUsuarios(ISQLQuery oSQL)
		{
			// Null validity dates are replaced by the current date, so an open start or end counts
			// as in force. DISTINCT collapses users who match through several profile rows. The
			// configuration value is split on commas and cast to numbers, and the key is matched
			// case-insensitively.
			oSQL.SQL = @"SELECT DISTINCT U.IDUSUARIO,U.NOME,U.EMAIL 
                          FROM USUARIO U 
                          INNER JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDUSUARIO  = U.IDUSUARIO AND CURRENT_DATE BETWEEN COALESCE(PUFW.DATAINICIOVIGENCIA, CURRENT_DATE) AND COALESCE(PUFW.DATAFIMVIGENCIA, CURRENT_DATE)
                          WHERE U.ATIVO = 1 
                                AND
                                PUFW.IDPERFILACESSOWEB IN (SELECT UNNEST(STRING_TO_ARRAY(VALOR,','))::NUMERIC AS IDPERFIL  
                                                                  FROM CONFIGURACOES 
                                                                  WHERE CHAVE ILIKE'PERFIL_ACESSO_EMAIL_PARCEIRO')";
		}
		/// <summary>
		/// Row shape for the partner query. Its properties line up with the column aliases, and
		/// UltimoAtendimento holds MAX(A.DATAINICIO) per user and partner.
		/// </summary>
		private class EntidadeGetClassParceirosSemAtendimento
		{
			public long IdParceiro { get; set; }
			public string NomeParceiro { get; set; }
			public string NomeUsuario { get; set; }
			public long IdUsuario { get; set; }
			public DateTime UltimoAtendimento { get; set; }
		}
	}
}
