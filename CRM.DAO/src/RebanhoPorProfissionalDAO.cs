/*
 * Builds and runs read-only SQL reports on dairy herd records (REBANHOLEITEIRO) for the partners
 * tied to one or more users, and maps each result set onto a container type. Every public method
 * opens its own query object from Contexto.Util inside a using block, so it is disposed once the
 * rows are read. Each method sets SQL text and calls Open<T> on it. Most methods start from a CTE
 * over SP_PARCEIROPORUSUARIO for a single numeric user id, while the two methods that take a
 * comma-separated id string first pass it through SanitizarIds before splicing it into an IN list.
 */
using System.Collections.Generic;
using System.Globalization;
using CRM.DAO.interfaces;
using CRM.Entidades.container;
using CRM.Entidades.entidades;
using Microsoft.EntityFrameworkCore;

namespace CRM.DAO.dao
{
    /// <summary>
    /// The CategoriaAnimal and TipoAnimal method pairs named Resumo_Cooperados and
    /// CooperadosPendentes run identical SQL and differ only in the container type they map to.
    /// </summary>
    public class RebanhoPorProfissionalDAO : AbstractDAO<ContainerRebanhoPorProfissional>
    {
        /// <summary>
        /// Both arguments are optional and are handed straight to the base class, which supplies
        /// the TransactionDB and Contexto used by every query below.
        /// </summary>
        public RebanhoPorProfissionalDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Reduces a comma-separated id string to integers only, so that only digits, signs and
        /// commas reach the SQL text. For example, " 12, abc,7 ,-3" becomes "12,7,-3". Null or
        /// fully invalid input yields an empty string.
        /// </summary>
        private static string SanitizarIds(string ids)
        {
            var lista = new List<string>();
            // Null is treated as empty, and splitting an empty string gives a single empty part,
            // which then fails to parse.
            foreach (var parte in (ids ?? string.Empty).Split(','))
            {
                long id;
                // NumberStyles.Integer accepts an optional sign and surrounding whitespace, and
                // the invariant culture fixes the sign characters. Parts that are non-numeric or
                // outside the long range fail TryParse and are dropped silently rather than
                // throwing.
                if (long.TryParse(parte.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                    lista.Add(id.ToString(CultureInfo.InvariantCulture));
            }
            // The ids are re-emitted from the parsed longs, so leading zeros or a '+' sign in the
            // input do not survive, and "+007" becomes "7".
            return string.Join(",", lista);
        }

        /// <summary>
        /// Returns one row per user name with the total number of partners in that user's
        /// hierarchy, how many have at least one herd record, and the difference between the two.
        /// For example, 10 partners with 4 having herd rows gives 10, 4 and 6.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_InformacoesDeParceiroComESemRebanho> GetDadosRelatorio_InformacoesDeParceiroComESemRebanho(string usuarios)
        {
            // Sanitizing must happen before the interpolation below, because the string is placed
            // inside IN (...) as raw SQL text.
            usuarios = SanitizarIds(usuarios);
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The hierarchy function is called with the logged-in user's id from
                // Contexto.Instance and then filtered to the requested users. COMREBANHO is
                // DISTINCT per partner, so the LEFT JOIN adds at most one match per hierarchy row,
                // and COUNT(CR.IDPARCEIRO) counts only the matched, non-null rows. GROUP BY 1
                // groups on the user name column, so users who share a name are merged into one
                // row.
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIOHIERARQUIA AS
                    (
	                    SELECT * FROM SP_PARCEIROPORUSUARIOHIERARQUIA({Contexto.Instance.IDUsuario}) WHERE IDUSUARIO IN ({usuarios})
                    ),
                    COMREBANHO AS 
                    (
		                    SELECT DISTINCT  PUH.IDPARCEIRO
		                    FROM REBANHOLEITEIRO 
		                    INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
		                    INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
		                    INNER JOIN PARCEIRO USING (IDPARCEIRO)
		                    INNER JOIN PARCEIROPORUSUARIOHIERARQUIA PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                    )

                    SELECT 
                        U.NOME AS PROFISSIONAL, 
                        COUNT(PUH.IDPARCEIRO) AS TOTALDECOOPERADO, 
                        COUNT(CR.IDPARCEIRO) AS COMREBANHO, 
                        (COUNT(PUH.IDPARCEIRO) - COUNT(CR.IDPARCEIRO)) AS SEMREBANHO 
                    FROM PARCEIROPORUSUARIOHIERARQUIA PUH
                        INNER JOIN USUARIO U ON U.IDUSUARIO = PUH.IDUSUARIO
                        INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PUH.IDPARCEIRO
                        LEFT JOIN COMREBANHO CR ON CR.IDPARCEIRO = PUH.IDPARCEIRO
                    GROUP BY 1
                    ";
                return query.Open<ContainerRebanhoPorProfissional_InformacoesDeParceiroComESemRebanho>();
            }
        }
        /// <summary>
        /// Loads the full USUARIO rows for the given ids. The ids are sanitized first because they
        /// are concatenated directly into the IN list.
        /// </summary>
        public List<Usuario> GetUsuarios(string usuarios)
        {
            usuarios = SanitizarIds(usuarios);
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = @"
                    SELECT * FROM USUARIO WHERE IDUSUARIO IN (" + usuarios + @")
                    ";
                return query.Open<Usuario>();
            }
        }

        /// <summary>
        /// Lists, for the partners returned by SP_PARCEIROPORUSUARIO for this user, the total
        /// animal count per category description and partner name, ordered by category. Two herd
        /// rows of 5 and 3 animals for the same partner and category produce one row with 8.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_CategoriaAnimal_Corpo> GetDadosRelatorio_CategoriaAnimal_Corpo(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                // The long idusuario is interpolated directly and needs no sanitizing. The chain
                // of joins reaches each herd row's partner through its inspection and then its
                // attendance. The join to the CTE keeps only partners that the function returned
                // for this user.
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIOHIERARQUIA AS
                    (
                        SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario})
                    )

                        SELECT DISTINCT   CA.DESCRICAO AS CATEGORIAANIMAL, P.NOME AS COOPERADO, SUM(RL.NUMEROANIMAIS) AS QUANTIDADE
                        FROM REBANHOLEITEIRO RL
                        INNER JOIN CATEGORIAANIMAL CA USING(IDCATEGORIAANIMAL)
                        INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
                        INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
                        INNER JOIN PARCEIRO P USING (IDPARCEIRO)
                        INNER JOIN PARCEIROPORUSUARIOHIERARQUIA PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                    GROUP BY 1, 2
                    ORDER BY 1
                    ";
                return query.Open<ContainerRebanhoPorProfissional_CategoriaAnimal_Corpo>();
            }
        }

        /// <summary>
        /// Same join chain as the per-partner body, but grouped only by category description, so
        /// each row sums the animals of all the user's partners in that category.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_CategoriaAnimal_Resumo_CatAnimal> GetDadosRelatorio_CategoriaAnimal_Resumo_CatAnimal(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIOHIERARQUIA AS
                    (
                        SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario})
                    )

                        SELECT DISTINCT   CA.DESCRICAO AS CATEGORIAANIMAL, SUM(RL.NUMEROANIMAIS) AS QUANTIDADE
                        FROM REBANHOLEITEIRO RL
                        INNER JOIN CATEGORIAANIMAL CA USING(IDCATEGORIAANIMAL)
                        INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
                        INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
                        INNER JOIN PARCEIRO P USING (IDPARCEIRO)
                        INNER JOIN PARCEIROPORUSUARIOHIERARQUIA PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                    GROUP BY 1
                    ORDER BY 1
                    ";
                return query.Open<ContainerRebanhoPorProfissional_CategoriaAnimal_Resumo_CatAnimal>();
            }
        }

        /// <summary>
        /// Returns a single aggregate row for one user with the number of partners, the number with
        /// at least one herd record, and the number without. The counts are taken over rows of
        /// SP_PARCEIROPORUSUARIO joined to PARCEIRO, without any grouping.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_CategoriaAnimal_Resumo_Cooperados> GetDadosRelatorio_CategoriaAnimal_Resumo_Cooperados(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIOHIERARQUIA AS
                    (
	                    SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario}) 
                    ),
                    COMREBANHO AS 
                    (
		                    SELECT DISTINCT  PUH.IDPARCEIRO
		                    FROM REBANHOLEITEIRO 
		                    INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
		                    INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
		                    INNER JOIN PARCEIRO USING (IDPARCEIRO)
		                    INNER JOIN PARCEIROPORUSUARIOHIERARQUIA PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                    )

                    SELECT 
                        COUNT(PUH.IDPARCEIRO) AS QUANTIDADEDECOOPERADOS, 
                        COUNT(CR.IDPARCEIRO) AS QUANTIDADECOMREBANHO, 
                        (COUNT(PUH.IDPARCEIRO) - COUNT(CR.IDPARCEIRO)) AS QUANTIDADESEMREBANHO 
                    FROM PARCEIROPORUSUARIOHIERARQUIA PUH
                        INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PUH.IDPARCEIRO
                        LEFT JOIN COMREBANHO CR ON CR.IDPARCEIRO = PUH.IDPARCEIRO
                    ";
                return query.Open<ContainerRebanhoPorProfissional_CategoriaAnimal_Resumo_Cooperados>();
            }
        }

        /// <summary>
        /// Returns the names of the user's partners that have no herd record reachable through any
        /// attendance. The NOT IN subquery builds the set of partners that do have herd records,
        /// and its inner PUH alias refers to the CTE rather than to the outer row.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_CategoriaAnimal_CooperadosPendentes> GetDadosRelatorio_CategoriaAnimal_CooperadosPendentes(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIO AS
                    (
                    SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario}) 
                    )

                    SELECT 
	                    P.NOME AS COOPERADO
                    FROM PARCEIROPORUSUARIO PUH
                    INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PUH.IDPARCEIRO
	                    WHERE P.IDPARCEIRO NOT IN 
                    (
	                    SELECT DISTINCT  PUH.IDPARCEIRO
	                    FROM REBANHOLEITEIRO 
		                    INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
		                    INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
		                    INNER JOIN PARCEIRO USING (IDPARCEIRO)
		                    INNER JOIN PARCEIROPORUSUARIO PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                    )
                    ";
                return query.Open<ContainerRebanhoPorProfissional_CategoriaAnimal_CooperadosPendentes>();
            }
        }

        /// <summary>
        /// Like the per-partner category body, but the category is joined on to TIPOANIMAL through
        /// IDTIPOANIMAL, so animal counts are summed per type description and partner name and
        /// ordered by type.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_TipoAnimal_Corpo> GetDadosRelatorio_TipoAnimal_Corpo(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIOHIERARQUIA AS
                        (
	                    SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario})
                        )

	                    SELECT DISTINCT   TA.DESCRICAO AS TIPOANIMAL, P.NOME AS COOPERADO, SUM(RL.NUMEROANIMAIS) AS QUANTIDADE
	                    FROM REBANHOLEITEIRO RL
	                    INNER JOIN CATEGORIAANIMAL CA USING(IDCATEGORIAANIMAL)
	                    INNER JOIN TIPOANIMAL TA USING(IDTIPOANIMAL)
	                    INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
	                    INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
	                    INNER JOIN PARCEIRO P USING (IDPARCEIRO)
	                    INNER JOIN PARCEIROPORUSUARIOHIERARQUIA PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                        GROUP BY 1, 2
                        ORDER BY 1
                    ";
                return query.Open<ContainerRebanhoPorProfissional_TipoAnimal_Corpo>();
            }
        }

        /// <summary>
        /// Sums the animal counts per type description across all of the user's partners, one row
        /// per type. Despite the CatAnimal suffix in its name, it groups by type.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_TipoAnimal_Resumo_TipoAnimal> GetDadosRelatorio_TipoAnimal_Resumo_CatAnimal(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = $@"
                WITH PARCEIROPORUSUARIOHIERARQUIA AS
	                (
		            SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario})
	                )

		            SELECT DISTINCT   TA.DESCRICAO AS TIPOANIMAL, SUM(RL.NUMEROANIMAIS) AS QUANTIDADE
		            FROM REBANHOLEITEIRO RL
		            INNER JOIN CATEGORIAANIMAL CA USING(IDCATEGORIAANIMAL)
		            INNER JOIN TIPOANIMAL TA USING(IDTIPOANIMAL)
		            INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
		            INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
		            INNER JOIN PARCEIRO P USING (IDPARCEIRO)
		            INNER JOIN PARCEIROPORUSUARIOHIERARQUIA PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
	                GROUP BY 1
	                ORDER BY 1
                    ";
                return query.Open<ContainerRebanhoPorProfissional_TipoAnimal_Resumo_TipoAnimal>();
            }
        }

        /// <summary>
        /// Produces the same SQL and counts as GetDadosRelatorio_CategoriaAnimal_Resumo_Cooperados,
        /// mapped to the TipoAnimal summary container.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_TipoAnimal_Resumo_Cooperados> GetDadosRelatorio_TipoAnimal_Resumo_Cooperados(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIOHIERARQUIA AS
                    (
	                    SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario}) 
                    ),
                    COMREBANHO AS 
                    (
		                    SELECT DISTINCT  PUH.IDPARCEIRO
		                    FROM REBANHOLEITEIRO 
		                    INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
		                    INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
		                    INNER JOIN PARCEIRO USING (IDPARCEIRO)
		                    INNER JOIN PARCEIROPORUSUARIOHIERARQUIA PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                    )

                    SELECT 
                        COUNT(PUH.IDPARCEIRO) AS QUANTIDADEDECOOPERADOS, 
                        COUNT(CR.IDPARCEIRO) AS QUANTIDADECOMREBANHO, 
                        (COUNT(PUH.IDPARCEIRO) - COUNT(CR.IDPARCEIRO)) AS QUANTIDADESEMREBANHO 
                    FROM PARCEIROPORUSUARIOHIERARQUIA PUH
                        INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PUH.IDPARCEIRO
                        LEFT JOIN COMREBANHO CR ON CR.IDPARCEIRO = PUH.IDPARCEIRO
                    ";
                return query.Open<ContainerRebanhoPorProfissional_TipoAnimal_Resumo_Cooperados>();
            }
        }

        /// <summary>
        /// Produces the same SQL as GetDadosRelatorio_CategoriaAnimal_CooperadosPendentes, listing
        /// the names of partners with no herd record, mapped to the TipoAnimal container.
        /// </summary>
        public List<ContainerRebanhoPorProfissional_TipoAnimal_CooperadosPendentes> GetDadosRelatorio_TipoAnimal_CooperadosPendentes(long idusuario)
        {
            using (var query = Contexto.Util.SQLQueryNewInstance(TransactionDB, true, false))
            {
                query.SQL = $@"
                    WITH PARCEIROPORUSUARIO AS
                    (
                    SELECT * FROM SP_PARCEIROPORUSUARIO({idusuario}) 
                    )

                    SELECT 
	                    P.NOME AS COOPERADO
                    FROM PARCEIROPORUSUARIO PUH
                    INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PUH.IDPARCEIRO
	                    WHERE P.IDPARCEIRO NOT IN 
                    (
	                    SELECT DISTINCT  PUH.IDPARCEIRO
	                    FROM REBANHOLEITEIRO 
		                    INNER JOIN VISTORIAREBANHOLEITEIRO USING (IDVISTORIAREBANHOLEITEIRO)
		                    INNER JOIN ATENDIMENTO A USING (IDATENDIMENTO)
		                    INNER JOIN PARCEIRO USING (IDPARCEIRO)
		                    INNER JOIN PARCEIROPORUSUARIO PUH ON PUH.IDPARCEIRO = A.IDPARCEIRO
                    )
                    ";
                return query.Open<ContainerRebanhoPorProfissional_TipoAnimal_CooperadosPendentes>();
            }
        }
    }
}
