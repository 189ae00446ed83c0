/*
 * Reads TABELAPRECOFRETE rows and FAIXAPRECOFRETE prices through the inherited Select<T> and
 * ExecuteScalar<T> helpers, on one shared instance. GetPorID fetches one table by key. The long
 * lookup lists the tables, valid today, that a payment condition links to the current
 * MobileContext user through any of six assignment routes. FindFretePorTonelada reads a single
 * price for a branch, city and freight type. Both date-filtered queries treat a null end of
 * validity as open-ended by substituting CURRENT_DATE.
 */
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.tabelaprecofrete;

namespace com.pelnedex.crm.arquitetura.repository.tabelaprecofrete
{
    public class TabelaPrecoFreteRepository : Repository
    {
        private static TabelaPrecoFreteRepository _Instance;

        /// <summary>
        /// Created on the first read of Instance and reused after that, so all three query methods
        /// run on this one object.
        /// </summary>
        public static TabelaPrecoFreteRepository Instance
        {
            get
            {
                if(_Instance == null)
                {
                    _Instance = new TabelaPrecoFreteRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Reads all seven columns of the row with the given IDTABELAPRECOFRETE; FirstOrDefault
        /// takes the first result and yields the type's default when nothing matches, so callers
        /// must handle that case.
        /// </summary>
        public TabelaPrecoFrete GetPorID(long IDTabelaPrecoFrete)
        {
            return Select<TabelaPrecoFrete>(@"SELECT IDTABELAPRECOFRETE, 
                                                                                         CODIGO, 
                                                                                         DESCRICAO, 
                                                                                         IDGRUPOEMPRESARIAL, 
                                                                                         DATAINICIOVIGENCIA, 
                                                                                         DATAFIMVIGENCIA, 
                                                                                         TIPOFRETE 
                                                                                    FROM TABELAPRECOFRETE
                                                                                   WHERE IDTABELAPRECOFRETE = ?", IDTabelaPrecoFrete).FirstOrDefault();
        }

        /// <summary>
        /// Lists the TABELAPRECOFRETE rows of the given tipoFrete that CONDICAOTABELAPRECO links to
        /// idCondicaoDePagamento, that are valid today, and whose condition is granted to the
        /// MobileContext user. Each result also carries the linked IDTABELADEPRECO, so one
        /// TABELAPRECOFRETE can come back once per distinct price table.
        /// </summary>
        public List<TabelaPrecoFrete> findTabelaPrecoFretePorVendedorLocalCondicaoDePagamentoETipoFrete(long idLocal, long idCondicaoDePagamento, int tipoFrete)
        {
            // The 13 values must follow the order of the ? placeholders in the query: the payment
            // condition first, then the user and location ids for each UNION branch in turn, then
            // tipoFrete last. Adding or removing a placeholder means moving every later value.
            var param = new List<object>();

            // Fills CTP.IDCONDICAODEPAGAMENTO, followed by the user id for the direct
            // CONDICAOTABELAPRECOUSUARIO branch and the user id for the CONDICAOTABELAPRECOREGIAO
            // branch.
            param.Add(idCondicaoDePagamento);
            param.Add(MobileContext.Instance.getIdUsuario());
            param.Add(MobileContext.Instance.getIdUsuario());

            // The CONDICAOTABELAPRECOFILIAL branch needs three values: the user for the inner
            // PERFILUSUARIOFILIALWEB select, the user again for U.IDUSUARIO, and the filial from
            // MobileContext for UF.IDFILIAL.
            param.Add(MobileContext.Instance.getIdUsuario());
            param.Add(MobileContext.Instance.getIdUsuario());
            param.Add(MobileContext.Instance.getIdFilial());

            // User and local for the branch that matches CONDICAOTABELAPRECOLOCAL through
            // USUARIOLOCAL.
            param.Add(MobileContext.Instance.getIdUsuario());
            param.Add(idLocal);

            // User and local for the REGIAOLOCAL branch; the third value here already belongs to
            // the CIDADEREGIAO branch, so the blank-line grouping does not follow the branch
            // boundaries.
            param.Add(MobileContext.Instance.getIdUsuario());
            param.Add(idLocal);
            param.Add(MobileContext.Instance.getIdUsuario());

            // The local id that closes the CIDADEREGIAO branch, then tipoFrete for the final
            // TPF.TIPOFRETE filter outside the IN list.
            param.Add(idLocal);
            param.Add(tipoFrete);

            // The IN list unions six ways a condition reaches the user: assigned directly, through
            // the user's region, through a filial in PERFILUSUARIOFILIALWEB, through a local
            // assigned to the user, through a local in one of the user's regions, and through a
            // local whose city lies in one of the user's regions. Every branch also requires today
            // to fall inside the user's DATAINICIOVIGENCIAVENDEDOR window, so a user outside that
            // window gets an empty list. The first two branches ignore idLocal and the filial, so
            // their conditions apply at any location.
            string query = @"SELECT DISTINCT TPF.IDTABELAPRECOFRETE AS IDTABELAPRECOFRETE,
                                           TPF.CODIGO AS CODIGO,
                                           TPF.DESCRICAO AS DESCRICAO,
                                           CTP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                           TPF.TIPOFRETE
                             FROM TABELAPRECOFRETE TPF
                            INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELAPRECOFRETE) 
                            WHERE CTP.IDCONDICAODEPAGAMENTO = ?
                              AND CURRENT_DATE BETWEEN TPF.DATAINICIOVIGENCIA AND COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CURRENT_DATE BETWEEN CTP.DATAINICIOVIGENCIA AND COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND CTP.IDCONDICAOTABELAPRECO IN (SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                 WHERE CTU.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN CTU.DATAINICIOVIGENCIA AND COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND CURRENT_DATE BETWEEN CTR.DATAINICIOVIGENCIA AND COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                 INNER JOIN (SELECT DISTINCT PUFW.IDFILIAL,
                                                                                    PUFW.IDUSUARIO,
                                                                                    PUFW.DATAINICIOVIGENCIA,
                                                                                    PUFW.DATAFIMVIGENCIA
                                                                               FROM PERFILUSUARIOFILIALWEB PUFW
                                                                              WHERE PUFW.IDUSUARIO = ?) UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UF.IDFILIAL = ?
                                                                   AND CURRENT_DATE BETWEEN CTF.DATAINICIOVIGENCIA AND COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UF.DATAINICIOVIGENCIA AND COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND UL.IDLOCAL = ?
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UL.DATAINICIOVIGENCIA AND COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN REGIAOLOCAL RL ON RL.IDLOCAL = L.IDLOCAL
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = RL.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND L.IDLOCAL = ?
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN RL.DATAINICIOVIGENCIA AND COALESCE(RL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                UNION
                                                                SELECT IDCONDICAOTABELAPRECO
                                                                  FROM CONDICAOTABELAPRECOLOCAL CTL
                                                                 INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                                                 INNER JOIN CIDADEREGIAO CR ON CR.IDCIDADE = L.IDCIDADE
                                                                 INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CR.IDREGIAO
                                                                 INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                 WHERE U.IDUSUARIO = ?
                                                                   AND L.IDLOCAL = ?
                                                                   AND CURRENT_DATE BETWEEN DATE(CR.DATAINICIOVIGENCIA) AND COALESCE(CR.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN CTL.DATAINICIOVIGENCIA AND COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIAVENDEDOR AND COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE)
                                                                   AND CURRENT_DATE BETWEEN UR.DATAINICIOVIGENCIA AND COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                              AND TPF.TIPOFRETE = ?";

            // DISTINCT drops repeats when several CONDICAOTABELAPRECO rows link the same table and
            // IDTABELADEPRECO. Only the five selected columns come from the query, so, unlike
            // GetPorID, columns such as DATAINICIOVIGENCIA and IDGRUPOEMPRESARIAL are not read
            // here.
            return Select<TabelaPrecoFrete>(query, param.ToArray());
        }

        /// <summary>
        /// Returns the FAIXAPRECOFRETE PRECO, aliased FRETEPORTONELADA, with idFilialDistribuicao
        /// matched to IDFILIALENTREGA and idCidadeEntrega matched to IDCIDADEENTREGA. Both the band
        /// and its TABELAPRECOFRETE of the given TIPOFRETE must be valid today. tipoFrete defaults
        /// to 7 when omitted.
        /// </summary>
        public decimal FindFretePorTonelada(long idFilialDistribuicao, long idCidadeEntrega,int tipoFrete=7)
        {
            // The three values are written into the SQL text by string.Format instead of ?
            // placeholders; since they are long and int, each prints as a plain number. ORDER BY
            // puts the band that ends soonest first and counts an open-ended band as ending today,
            // so bands ending today, open-ended and next month sort in that order, with the first
            // two tied.
            string query = string.Format(@"
                            SELECT FPF.PRECO AS FRETEPORTONELADA FROM TABELAPRECOFRETE TPF
                             INNER JOIN FAIXAPRECOFRETE FPF ON FPF.IDTABELAPRECOFRETE = TPF.IDTABELAPRECOFRETE
                                                           AND FPF.IDFILIALENTREGA = {0}
                                                           AND FPF.IDCIDADEENTREGA = {1}
                                                           AND CURRENT_DATE BETWEEN DATE(FPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE))
                             WHERE TPF.TIPOFRETE = {2}
                               AND CURRENT_DATE BETWEEN DATE(TPF.DATAINICIOVIGENCIA) AND DATE(COALESCE(TPF.DATAFIMVIGENCIA, CURRENT_DATE))
                             ORDER BY DATE(COALESCE(FPF.DATAFIMVIGENCIA, CURRENT_DATE))",idFilialDistribuicao,idCidadeEntrega,tipoFrete);

            // ExecuteScalar<decimal> returns one decimal, so only one band's price comes back even
            // when several match for the branch and city.
            return ExecuteScalar<decimal>(query);
        }
    }
}
