/*
 * Reads CIDADE rows, each joined to its UNIDADEFEDERATIVA, through the inherited Repository
 * helpers, using one shared instance created on first use. Cities can be looked up by state, by
 * id, by LOCAL, by part of the name, or by the locals tied to the current user. For the user
 * lookups, a SQL fragment held in SP_LOCALPORUSUARIO gets the user id from MobileContext pasted in
 * and is joined as a subquery. Several queries have both a synchronous and an async form, and
 * GetCidadesAsync reads from DISTANCIAENTREFILIALCIDADE instead. Salvar, Excluir and Select throw
 * NotImplementedException.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.cidade;
using com.pelnedex.crm.domain.cidade;
using com.pelnedex.crm.utils.enuns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.cidade
{
    public class CidadeRepository : Repository, ICidadeRepository
    {
        /// <summary>
        /// Null until Instance is first read; that object is then returned on every later read.
        /// </summary>
        private static CidadeRepository _Instance;
        public static CidadeRepository Instance
        {
            get
            {
                if (_Instance == null)
                    _Instance = new CidadeRepository();

                return _Instance;
            }
        }

        /// <summary>
        /// Lists the cities of one state, ordered by name. CIDADE is built by concatenation, so a
        /// city named Lagoa in state XX gives 'Lagoa - XX'.
        /// </summary>
        public List<Cidade> GetPorUF(long IDUnidadeFederativa)
        {
            return Select<Cidade>(@"SELECT DISTINCT C.IDCIDADE AS IDCIDADE, 
                                                                      C.CODIGO AS CODIGO, 
                                                                      C.DESCRICAO AS DESCRICAO, 
                                                                      UF.SIGLA AS UF,
                                                                      C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                                                      (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	                            FROM CIDADE C
                         		                       INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                         	                           WHERE UF.IDUNIDADEFEDERATIVA = ?", IDUnidadeFederativa,
                         	                          @"ORDER BY C.DESCRICAO");
        }
        /// <summary>
        /// Runs the same query as GetPorUF through SelectAsync, so the two copies of the SQL must
        /// be kept in step.
        /// </summary>
        public async Task<List<Cidade>> GetPorUFAsync(long IDUnidadeFederativa)
        {
            return await SelectAsync<Cidade>(@"SELECT DISTINCT C.IDCIDADE AS IDCIDADE, 
                                                                      C.CODIGO AS CODIGO, 
                                                                      C.DESCRICAO AS DESCRICAO, 
                                                                      UF.SIGLA AS UF,
                                                                      C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                                                      (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	                            FROM CIDADE C
                         		                       INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                         	                           WHERE UF.IDUNIDADEFEDERATIVA = ?", IDUnidadeFederativa,
                         	@"ORDER BY C.DESCRICAO");
        }


        private string SP_LOCALPORUSUARIO = com.pelnedex.crm.utils.enuns.Attributes.KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>();
        /// <summary>
        /// Returns the distinct cities that have at least one active, non-eliminated LOCAL among
        /// those the fragment yields for the current user. Unlike the other queries, DESCRICAO here
        /// already holds the 'name - UF' form, the same text as CIDADE.
        /// </summary>
        public List<Cidade> findCidadesUsuario()
        {
            string sSql = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN LOCAL L ON C.IDCIDADE = L.IDCIDADE 
                             INNER JOIN (" + SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString()) + @") LOCALPORUSUARIO ON LOCALPORUSUARIO.IDLOCAL = L.IDLOCAL
                             WHERE L.ATIVO = 1 
                               AND L.ELIMINADO = 0 
                             ORDER BY C.DESCRICAO";


            return Select<Cidade>(sSql);
        }

        /// <summary>
        /// Matches the name anywhere, because Descricao is wrapped in % on both sides. A null
        /// Descricao gives '%%', which matches every name that is not null. USING joins on the
        /// IDUNIDADEFEDERATIVA column that both tables share. Only this query also returns the
        /// state's name and the city's LATITUDE and LONGITUDE.
        /// </summary>
        public List<Cidade> findCidadesSeletor(string Descricao)
        {

            string sSql = @"SELECT C.IDCIDADE, 
                                                      C.DESCRICAO AS DESCRICAO, 
                                                      UF.SIGLA AS UF,
                                                      C.CODIGO AS CODIGO,
                                                      UF.DESCRICAO AS UNIDADEFEDERATIVA_DESCRICAO,
                                                      C.LATITUDE,
                                                      C.LONGITUDE
                                                 FROM CIDADE C 
                                                INNER JOIN UNIDADEFEDERATIVA UF USING(IDUNIDADEFEDERATIVA)
                                                WHERE C.DESCRICAO LIKE ?
                                                ORDER BY C.DESCRICAO ASC";

            return Select<Cidade>(sSql, "%" + Descricao + "%", "");
        }

        /// <summary>
        /// Async form of findCidadesUsuario that can be filtered, and here DESCRICAO is the plain
        /// name. Both sides of the LIKE are upper-cased, so the match ignores case wherever ToUpper
        /// and SQL UPPER agree. The default empty filtro gives '%%' and keeps every city, while a
        /// null filtro throws at ToUpper.
        /// </summary>
        public async Task<List<Cidade>> findCidadesUsuarioAsync(int limite = 0, string filtro = "")
        {
            string sSql = @"SELECT DISTINCT C.IDCIDADE AS IDCIDADE,
                                            C.CODIGO AS CODIGO,  
                                            C.DESCRICAO AS DESCRICAO, 
                                            UF.SIGLA AS UF,
                                            C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                            (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                         	  FROM CIDADE C
                             INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                             INNER JOIN LOCAL L ON C.IDCIDADE = L.IDCIDADE 
                             INNER JOIN (" + SP_LOCALPORUSUARIO.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString()) + @") LOCALPORUSUARIO ON LOCALPORUSUARIO.IDLOCAL = L.IDLOCAL
                             WHERE L.ATIVO = 1 
                               AND L.ELIMINADO = 0 
                               AND UPPER(C.DESCRICAO) LIKE ?
                             ORDER BY C.DESCRICAO";
            // A positive limite appends a LIMIT after the ORDER BY, so limite 20 yields the first
            // 20 cities by name. A limite of 0 or below returns them all.
            if (limite > 0)
                sSql += " LIMIT " + limite.ToString();

            return await SelectAsync<Cidade>(sSql, "%" + filtro.ToUpper() + "%", "");
        }

        /// <summary>
        /// Returns the city of the LOCAL with the given id, or the default value when the joins
        /// find no row for that local.
        /// </summary>
        public Cidade GetPorIDLocal(long IDLocal)
        {
            return Select<Cidade>(@"SELECT DISTINCT C.IDCIDADE AS IDCIDADE, 
                                                    C.CODIGO AS CODIGO, 
                                                    C.DESCRICAO AS DESCRICAO, 
                                                    UF.SIGLA AS UF,
                                                    C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                                    (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                                    FROM CIDADE C
                                   INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                   INNER JOIN LOCAL L ON L.IDCIDADE = C.IDCIDADE 
                                   WHERE L.IDLOCAL = ?", IDLocal,
                                    @"ORDER BY C.DESCRICAO").FirstOrDefault();
        }

        /// <summary>
        /// Looks a city up by IDCIDADE and returns the first row, or the default value when none
        /// matches.
        /// </summary>
        public Cidade GetPorID(long IDCidade)
        {
            return Select<Cidade>(@"SELECT DISTINCT C.IDCIDADE AS IDCIDADE, 
                                                    C.CODIGO AS CODIGO, 
                                                    C.DESCRICAO AS DESCRICAO, 
                                                    UF.SIGLA AS UF,
                                                    C.IDUNIDADEFEDERATIVA AS IDUNIDADEFEDERATIVA, 
                                                    (C.DESCRICAO || ' - ' || UF.SIGLA) AS CIDADE 
                                    FROM CIDADE C
                                   INNER JOIN UNIDADEFEDERATIVA UF ON UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA
                                   WHERE C.IDCIDADE = ?", IDCidade,
                                 @"ORDER BY C.DESCRICAO").FirstOrDefault();

        }

        public bool Salvar(Cidade entity)
        {
            throw new NotImplementedException();
        }

        public bool Excluir(long IDCidade)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// IDFilial is formatted into the SQL twice. The default of -1 makes '-1 = -1' true, so
        /// every row comes back. A value of 5 gives 'IDFILIAL = 5 OR -1 = 5' and keeps only rows
        /// with IDFILIAL 5. Only IDCIDADE and the name, aliased as DESCRICAO, are filled.
        /// </summary>
        public async Task<List<Cidade>> GetCidadesAsync(long IDFilial = -1)
        {
            return await SelectAsync<Cidade>(string.Format(@"SELECT IDCIDADE,
                                                      CIDADEDESCRICAO AS DESCRICAO
                                                    FROM DISTANCIAENTREFILIALCIDADE
                                                        WHERE IDFILIAL = {0} OR -1 = {1}
                                                        ORDER BY CIDADEDESCRICAO", IDFilial, IDFilial));
        }

        public List<domain.cidade.Cidade> Select()
        {
            throw new NotImplementedException();
        }
    }
}
