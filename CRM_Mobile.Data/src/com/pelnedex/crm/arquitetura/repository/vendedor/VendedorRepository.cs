/*
 * Loads the logged-in user's seller profile for the current business group from the local
 * database. It also loads the user's profession and default payment condition. One SQL query does
 * the work, with user and group ids taken from MobileContext. The base Repository's Select maps
 * the row into a Vendedor. Callers reach the repository through a single instance that is created
 * lazily and then shared.
 */
using com.pelnedex.crm.arquitetura.repository;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.vendedor;
using com.pelnedex.crm.domain.vendedor;
using System;
using System.Linq;

namespace com.pelnedex.crm.arquitetura.repository.vendedor
{
    public class VendedorRepository : Repository, IVendedorRepository
    {

        private static VendedorRepository _Instance;

        /// <summary>
        /// Created the first time it is read; every later access returns the same object.
        /// </summary>
        public static VendedorRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new VendedorRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Returns null when no row matches, for example when the user is not linked to a company
        /// of the current group or has no DATAINICIOVIGENCIAVENDEDOR. When dataAtendimento is null,
        /// the payment condition is joined with no date test.
        /// </summary>
        public Vendedor findVendedor(DateTime? dataAtendimento = null)
        {
            // The inner joins through USUARIOEMPRESA and EMPRESA keep only users linked to a
            // company whose IDGRUPOEMPRESARIAL is the current group. The flag columns default to 0
            // through COALESCE, except CONSULTAESTOQUETABELAPRECOESTOQUE, which defaults to 1. The
            // date test sits in the LEFT JOIN's ON clause rather than in WHERE, so failing it
            // never drops the seller; only the CDP columns come back null. For example, if
            // dataAtendimento is a given day and one PRAZOCONDICAODEPAGAMENTO row of that
            // condition falls due the day before, the seller is returned with no payment
            // condition.
            string sql = @"SELECT U.IDUSUARIO AS IDUSUARIO,
                                             U.NOME AS USUARIO,
                                             U.LOGIN,
                                             PR.IDPROFISSAO,
                                             PR.DESCRICAO AS DESCRICAO_PROFISSAO,
                                             COALESCE(U.CONSULTAESTOQUE, 0) AS CONSULTAESTOQUE,
                                             COALESCE(U.VENDEPRODUTOSEMPRECO, 0) AS VENDEPRODUTOSEMPRECO,
                                             COALESCE(U.CONDICAODEPAGAMENTOFIXA, 0) AS CONDICAODEPAGAMENTOFIXA, 
                                             COALESCE(U.ALTERAFRETE, 0) AS ALTERAFRETE,
                                             U.DATAINICIOVIGENCIAVENDEDOR,
                                             U.DATAFIMVIGENCIAVENDEDOR,
                                             CDP.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO, 
                                             CDP.CODIGO AS CONDICAODEPAGAMENTO_CODIGO, 
                                             CDP.DESCRICAO AS CONDICAODEPAGAMENTO_DESCRICAO, 
                                             CDP.TOLERANCIADIASDEVENCIMENTO AS CONDICAODEPAGAMENTO_TOLERANCIADIASDEVENCIMENTO, 
                                             CDP.DESCONTODEANTECIPACAO AS DESCONTODEANTECIPACAO, 
                                             CDP.ACRESCIMODEPOSTERGACAO AS ACRESCIMODEPOSTERGACAO, 
                                             CDP.CALCULOCOMPOSTOANTECIPACAO AS CALCULOCOMPOSTOANTECIPACAO, 
                                             CDP.CALCULOCOMPOSTOPOSTERGACAO AS CALCULOCOMPOSTOPOSTERGACAO, 
                                             CDP.DOCUMENTOCOBRANCAFIXO AS DOCUMENTOCOBRANCAFIXO, 
                                             CDP.IDTIPODOCUMENTOCOBRANCA AS IDTIPODOCUMENTOCOBRANCA, 
                                             CDP.IDGRUPOEMPRESARIAL AS IDGRUPOEMPRESARIAL, 
                                             CDP.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA, 
                                             CDP.DATAFIMVIGENCIA AS DATAFIMVIGENCIA, 
                                             CDP.NUMEROPARCELASFIXO AS CONDICAODEPAGAMENTO_NUMEROPARCELASFIXO, 
                                             CDP.VALORPARCELASFIXO AS VALORPARCELASFIXO, 
                                             CDP.PRAZOMAXIMO AS CONDICAODEPAGAMENTO_PRAZOMAXIMO, 
                                             CDP.PERCENTUALCORRECAO AS PERCENTUALCORRECAO,
                                             COALESCE(U.CONSULTAESTOQUETABELAPRECOESTOQUE, 1) AS CONSULTAESTOQUETABELAPRECOESTOQUE
                                        FROM USUARIO U
                                       INNER JOIN USUARIOEMPRESA UE ON UE.IDUSUARIO = U.IDUSUARIO
                                       INNER JOIN EMPRESA E ON E.IDPARCEIRO = UE.IDPARCEIRO
                                        LEFT JOIN PROFISSAO PR ON PR.IDPROFISSAO = U.IDPROFISSAO
                                        LEFT JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = U.IDCONDICAODEPAGAMENTO
                                                                         AND (? IS NULL 
                                                                              OR NOT EXISTS (SELECT IDCONDICAODEPAGAMENTO
                                                                                               FROM PRAZOCONDICAODEPAGAMENTO
                                                                                              WHERE DATAVENCIMENTO IS NOT NULL
                                                                                                AND DATE(DATAVENCIMENTO) < ?
                                                                                                AND IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO))
                                       WHERE U.IDUSUARIO = ?
                                         AND E.IDGRUPOEMPRESARIAL = ?
                                         AND U.DATAINICIOVIGENCIAVENDEDOR IS NOT NULL
                                       GROUP BY U.IDUSUARIO,
                                                U.NOME,
                                                U.LOGIN,
                                                PR.IDPROFISSAO,
                                                PR.DESCRICAO,
                                                CDP.IDCONDICAODEPAGAMENTO,
                                                CDP.DESCRICAO,
                                                CDP.PRAZOMAXIMO";

            // The values must follow the placeholder order. The date appears twice, first for the
            // "? IS NULL" test and then for the DATE(DATAVENCIMENTO) comparison, followed by the
            // user id and the group id. A null date makes the first test true, which skips the NOT
            // EXISTS check.
            var param = new object[] { dataAtendimento, dataAtendimento, MobileContext.Instance.getIdUsuario(), MobileContext.Instance.getIdGrupoEmpresarial() };

            // Takes the first mapped row, or null when the query returns none.
            return Select<Vendedor>(sql, param, "").FirstOrDefault();
        }
    }
}
