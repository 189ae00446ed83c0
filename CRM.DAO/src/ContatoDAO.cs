/*
 * Reads and removes Contato rows for partners and locals. Lookup by id and removal go to the
 * generic members of AbstractDAO<Contato>. Every list or single-row query instead opens its own
 * ISQLQuery over the TransactionDB given to the constructor, builds a SQL string, binds named
 * parameters and maps the rows with Open, OpenAsync or OpenFirstOrDefault. Most queries select the
 * base class's persistable attribute list. GetContatos_Parceiro instead returns only distinct
 * names gathered from partners and from contacts the current user may see.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;
using System;


namespace CRM.DAO.dao
{
	///<summary>
	///Classe responsável pela lógica de persistência e reconstituição dos dados da Entidade Contato.
	///</summary>
	public class ContatoDAO: AbstractDAO<Contato>
	{
		/// <summary>
		/// Both arguments are optional and go to AbstractDAO. Every query below passes the stored
		/// TransactionDB to SQLQueryNewInstance, so queries run against whatever transaction the
		/// caller supplied.
		/// </summary>
		public ContatoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }


		///<summary>
		///Método get que executa a pesquisa do objeto na base de dados através do seu Id.
		///</summary>
		///<param name="IDContato"></param>
		///<returns></returns>
		public Contato Get(long IDContato)
		{
			return GetGeneric(IDContato);
		}

		///<summary>
		///Método get assíncrono que executa a pesquisa do objeto na base de dados através do seu Id.
		///</summary>
		///<param name="IDContato"></param>
		///<returns></returns>
		public async Task<Contato> GetAsync(long IDContato)
		{
			return await GetGenericAsync(IDContato);
		}
		
		///<summary>
		///Método Get que retorna a lista de registros da entidade.
		///</summary>		
		///<param name="WhereAtivos"></param>
		///<returns>Lista de entidades</returns>
		public List<Contato> GetListByParceiro(long IDParceiro, bool WhereAtivos, string ilike = "")
		{
			// The query object is disposed when the using block ends, after Open has returned the
			// list.
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				string WhereAtivosCondition = "";
				// The active filter is spliced in as fixed SQL text, so no caller value enters the
				// SQL string here.
				if (WhereAtivos)
				{
					WhereAtivosCondition = " AND ATIVO = 1";
				}

				// Matching is case-insensitive because both sides are upper-cased: ilike "ana"
				// becomes %ANA%, which matches NOME "Mariana". Rows with a null NOME never pass
				// the LIKE.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONTATO
                               WHERE IDPARCEIRO = @IDPARCEIRO{WhereAtivosCondition} AND UPPER(CONTATO.NOME) LIKE @ILIKE";

				oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
				// ilike must not be null, since ToUpper is called on it. The default argument
				// yields the pattern %%, which leaves out only null names.
				oSQL.ParamByName["ILIKE"] = $"%{ilike.ToUpper()}%";
											
				return oSQL.Open<Contato>();
                        }
		}

		/// <summary>
		/// Unlike GetListByParceiro, this returns every contact of the partner, active or not, with
		/// no name filter. The await sits inside the using block, so the query is disposed only
		/// after OpenAsync completes.
		/// </summary>
		public async Task<List<Contato>> GetListByParceiroAsync(long IDParceiro)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONTATO
                               WHERE IDPARCEIRO = @IDPARCEIRO";

				oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;						
											
				return await oSQL.OpenAsync<Contato>(false);
                        }
		}
		
		///<summary>
		///Método Get que retorna a lista de registros da entidade.
		///</summary>		
		///<returns>Lista de entidades</returns>
		public List<Contato> GetListAtivosByParceiro(long IDParceiro)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				// COALESCE turns a null ATIVO into 0, so contacts whose flag was never set are
				// treated as inactive and left out.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONTATO
                               WHERE IDPARCEIRO = @IDPARCEIRO
                                 AND COALESCE(ATIVO, 0) = 1";

				oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;						
											
				return oSQL.Open<Contato>();
                        }
		}

		///<summary>
		///Método Get que retorna a lista de registros da entidade.
		///</summary>		
		///<returns>Lista de entidades</returns>
		public List<Contato> GetListByLocal(long IDLocal)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				// Only the local is filtered, so contacts of every partner attached to that local
				// are returned.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONTATO
                               WHERE IDLOCAL = @IDLOCAL";

				oSQL.ParamByName["IDLOCAL"] = IDLocal;						
											
				return oSQL.Open<Contato>();
                        }
		}

		///<summary>
		///Método Get que retorna a lista de registros da entidade.
		///</summary>		
		///<param name="Descricao"></param>
		///<returns>Lista de entidades</returns>
		public List<Contato> GetContatos_Parceiro(long IDParceiro, string Descricao = null)
		{
			// Stays null when no description is given. Appending a null string later adds nothing,
			// so the query is then not filtered by name.
			string WhereDescricaoCondition = null;
			if (Descricao != null)
			{				
				WhereDescricaoCondition = " AND UPPER(P.NOME) LIKE @DESCRICAO ";
			}		
			
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
                        {
				// P merges names from several sources: partners directly below IDParceiro; the
				// partner itself; partners sharing its superior (none when that superior is null);
				// its superior; its active contacts in locals from SP_LOCALPORUSUARIO for the
				// user, where the local is absent or active; active contacts of its subordinate
				// partners; and its active contacts without a local when the partner appears in
				// SP_PARCEIROPORUSUARIO. Only the name, aliased CONTATO, is selected, and DISTINCT
				// keeps each name once.
				oSQL.SQL = @"SELECT DISTINCT P.NOME AS CONTATO
                                                FROM (
                                                   SELECT PARCEIRO.IDPARCEIRO, PARCEIRO.NOME
                                                    FROM PARCEIRO
                                                      WHERE PARCEIRO.IDPARCEIROSUPERIOR = @IDPARCEIRO 
                                                  UNION
                                                   SELECT PARCEIRO.IDPARCEIRO, PARCEIRO.NOME
                                                    FROM PARCEIRO
                                                      WHERE PARCEIRO.IDPARCEIRO = @IDPARCEIRO
                                                  UNION  
                                                   SELECT PARCEIRO.IDPARCEIRO, PARCEIRO.NOME
                                                    FROM PARCEIRO
                                                       INNER JOIN PARCEIRO PARC ON PARCEIRO.IDPARCEIROSUPERIOR = PARC.IDPARCEIROSUPERIOR
                                                      WHERE PARC.IDPARCEIRO = @IDPARCEIRO
                                                  UNION
                                                   SELECT PARCEIRO.IDPARCEIRO, PARCEIRO.NOME
                                                    FROM PARCEIRO
                                                       INNER JOIN PARCEIRO PARC ON PARCEIRO.IDPARCEIRO = PARC.IDPARCEIROSUPERIOR
                                                      WHERE PARC.IDPARCEIRO = @IDPARCEIRO
                                                  UNION
                                                   SELECT DISTINCT CONTATO.IDCONTATO,
                                                          CONTATO.NOME
                                                    FROM CONTATO
                                                      INNER JOIN PARCEIRO ON PARCEIRO.IDPARCEIRO = CONTATO.IDPARCEIRO
                                                      LEFT JOIN LOCAL ON LOCAL.IDLOCAL = CONTATO.IDLOCAL
                                                   WHERE CONTATO.IDPARCEIRO = @IDPARCEIRO 
                                                     AND CONTATO.ATIVO = 1
                                                     AND CONTATO.IDLOCAL IN (SELECT IDLOCAL FROM SP_LOCALPORUSUARIO(@IDUSUARIO))
                                                     AND (LOCAL.IDLOCAL IS NULL OR LOCAL.ATIVO = 1)
                                                   UNION
                                                  SELECT DISTINCT CONTATO.IDCONTATO,
                                                         CONTATO.NOME
							                            FROM CONTATO 
							                            WHERE CONTATO.IDPARCEIRO IN (SELECT PARCEIRO.IDPARCEIRO FROM PARCEIRO WHERE PARCEIRO.IDPARCEIROSUPERIOR = @IDPARCEIRO)
                                                              AND CONTATO.ATIVO = 1
                                                  UNION
                                                   SELECT DISTINCT CONTATO.IDCONTATO,
                                                          CONTATO.NOME
                                                    FROM CONTATO
                                                      WHERE CONTATO.IDPARCEIRO = @IDPARCEIRO AND (CONTATO.IDLOCAL IS NULL)
							                             AND (CONTATO.IDLOCAL IS NULL) AND CONTATO.IDPARCEIRO IN (SELECT IDPARCEIRO FROM SP_PARCEIROPORUSUARIO(@IDUSUARIO))
                                               		    AND CONTATO.ATIVO = 1
                                               ) AS P
                                                 WHERE 1= 1 ";
                                // The optional name filter must follow WHERE 1= 1 and precede
                                // ORDER BY, which has to close the statement. It matches P.NOME,
                                // which holds either a partner name or a contact name.
                                oSQL.SQL += WhereDescricaoCondition;
				oSQL.SQL += " ORDER BY P.NOME";
				oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
				if (Descricao != null)
				{
					oSQL.ParamByName["DESCRICAO"] = "%" + Descricao.ToUpper() + "%";
				}
				// The user filters inside the union are always applied, using the user from the
				// ambient Contexto rather than a method argument.
				oSQL.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;					
											
				return oSQL.Open<Contato>();
                        }
		}

		public Contato GetByLocalEParceiro(long IDLocal, long IDParceiro)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes()}
                                FROM CONTATO
                               WHERE IDLOCAL = @IDLOCAL
                               AND IDPARCEIRO = @IDPARCEIRO";

				oSQL.ParamByName["IDLOCAL"] = IDLocal;			
				oSQL.ParamByName["IDPARCEIRO"] = IDParceiro;
											
				// If several contacts share the local and partner, only the first row is mapped.
				// No ORDER BY fixes which row that is.
				return oSQL.OpenFirstOrDefault<Contato>();
			}
		}

		///<summary>
		///Método que executa a remoção do objeto na base de dados.
		///</summary>
		///<param name="IDContato"></param>
		public void Remover(long IDContato)
		{				
			Remove(IDContato);
		}

		/// <summary>
		/// The caller supplies the CPF in both shapes, such as 12345678901 and 123.456.789-01, so a
		/// row matches whichever format it was stored in. A value stored in any other shape is not
		/// found.
		/// </summary>
		public async Task<List<Contato>> GetListPorCPFAsync(string CPFNaoFormatado, string CPFFormatado)
		{
			using (ISQLQuery oSQL = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
			{
				// The alias C passed here is the same alias the FROM and WHERE clauses use.
				oSQL.SQL = $@"SELECT {GetStringPersistableAttributes("C")}
                            FROM CONTATO C
                           WHERE C.CPF = @CPFNAOFORMATADO OR C.CPF = @CPFFORMATADO";
				oSQL.ParamByName["CPFNAOFORMATADO"] = CPFNaoFormatado;
				oSQL.ParamByName["CPFFORMATADO"] = CPFFormatado;

				return await oSQL.OpenAsync<Contato>(false);
			}
		}
	}
}
