/*
 * Saves, deletes and lists applications of sanitary controls to a partner's property links, the
 * CONTROLESANITARIOREBANHO rows, through one shared repository instance. Salvar inserts or updates
 * depending on whether the ID is still -1. Excluir removes dependent item rows before the
 * application itself. The listing method joins three SQL parts with UNION. Two parts build rows
 * not yet saved for controls that are due, and one returns applications already recorded. All
 * three are scoped to the session user and branch taken from MobileContext. Callers can hand the
 * listed rows back to Salvar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.controlesanitario;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;

namespace com.pelnedex.crm.arquitetura.repository.controlesanitario
{
    public partial class ControleSanitarioRebanhoRepository : Repository<ControleSanitarioRebanho>, IRepository<ControleSanitarioRebanho>
    {
        /// <summary>
        /// Starts null and is created on the first read of Instance. Every later read returns that
        /// same object.
        /// </summary>
        private static ControleSanitarioRebanhoRepository _Instance = null;

        public static ControleSanitarioRebanhoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance =
                        new ControleSanitarioRebanhoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Chooses between insert and update by the ID alone. An ID of -1 means a new row, and any
        /// other value is treated as an existing row. Returns true only when the Insert or Execute
        /// call reports more than zero.
        /// </summary>
        public Boolean Salvar(ControleSanitarioRebanho ControleSanitarioRebanho)
        {

            DCTipoOperacao tipoOperacao = DCTipoOperacao.EDICAO;

            if (ControleSanitarioRebanho.IDControleSanitarioRebanho == -1)
            {
                tipoOperacao = DCTipoOperacao.INSERCAO;
                // The new ID is written into the caller's object before the insert runs. The
                // caller can therefore read it after saving. If the insert reports nothing, the
                // object still holds that ID, and a later Salvar of the same object takes the
                // EDICAO branch.
                ControleSanitarioRebanho.IDControleSanitarioRebanho = DralaTra.getInstance().getNextID("CONTROLESANITARIOREBANHO");
            }

            List<Object> parametros = new List<Object>();

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERCAO:
                    {
                        // These nine values must stay in the same order as the column list and the
                        // nine placeholders of the INSERT below.
                        parametros.Add(ControleSanitarioRebanho.IDControleSanitarioRebanho);
                        parametros.Add(ControleSanitarioRebanho.IDControleSanitario);
                        parametros.Add(ControleSanitarioRebanho.IDControleSanitarioVI);
                        parametros.Add(ControleSanitarioRebanho.IDVinculoImobiliario);
                        parametros.Add(ControleSanitarioRebanho.IDControleSanitarioFilial);
                        parametros.Add(ControleSanitarioRebanho.IDAtendimento);
                        parametros.Add(ControleSanitarioRebanho.DataAplicacao);
                        parametros.Add(ControleSanitarioRebanho.Observacao);
                        parametros.Add(Contexto.Instance.DataHoraAtual);

                        // DATACADASTRO takes Contexto.Instance.DataHoraAtual, not a value from the
                        // object, so each insert stamps its own registration time.
                        return (Insert(@"INSERT 
                                      INTO CONTROLESANITARIOREBANHO(IDCONTROLESANITARIOREBANHO, 
                                                                    IDCONTROLESANITARIO, 
                                                                    IDCONTROLESANITARIOVI, 
                                                                    IDVINCULOIMOBILIARIO, 
                                                                    IDCONTROLESANITARIOFILIAL,
                                                                    IDATENDIMENTO, 
                                                                    DATAAPLICACAO, 
                                                                    OBSERVACAO, 
                                                                    DATACADASTRO) 
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?) ", parametros.ToArray(), true, true)) > 0;
                    }
                case DCTipoOperacao.EDICAO:
                    {
                        // Only DATAAPLICACAO and OBSERVACAO can change after insertion. The
                        // control, property link, branch link and atendimento set at insert are
                        // never rewritten. The ID goes last because it binds the WHERE
                        // placeholder.
                        parametros.Add(ControleSanitarioRebanho.DataAplicacao);
                        parametros.Add(ControleSanitarioRebanho.Observacao);
                        parametros.Add(ControleSanitarioRebanho.IDControleSanitarioRebanho);

                        return Execute(@"UPDATE CONTROLESANITARIOREBANHO 
                                        SET DATAAPLICACAO = ?, 
                                            OBSERVACAO = ? 
                                      WHERE IDCONTROLESANITARIOREBANHO = ?", parametros.ToArray()) > 0;
                    }
            }

            return false;
        }

        /// <summary>
        /// Deletes the ITEMCONTSANREBANHO rows that reference this application through
        /// IDCONTROLESANITARIOREBANHO before deleting the application row. This order keeps child
        /// rows from outliving their parent. The outcomes of the two Delete calls are not
        /// inspected, and the method returns true after both.
        /// </summary>
        public Boolean Excluir(Int64 ID)
        {
            Delete("ITEMCONTSANREBANHO", "IDCONTROLESANITARIOREBANHO", ID);
            Delete("CONTROLESANITARIOREBANHO", ID);

            return true;
        }

        /// <summary>
        /// Loads one application by its ID. FirstOrDefault yields null when no row has that ID.
        /// Only the columns of CONTROLESANITARIOREBANHO are read, so joined descriptions such as
        /// CONTROLESANITARIO_DESCRICAO are not filled here.
        /// </summary>
        public ControleSanitarioRebanho GetPorID(Int64 ID)
        {
            return Select<ControleSanitarioRebanho>(@"SELECT IDCONTROLESANITARIOREBANHO, 
                                                             IDCONTROLESANITARIO, 
                                                             DATACADASTRO, 
                                                             DATAAPLICACAO, 
                                                             IDVINCULOIMOBILIARIO, 
                                                             OBSERVACAO, 
                                                             IDCONTROLESANITARIOVI, 
                                                             IDCONTROLESANITARIOFILIAL 
                                                        FROM CONTROLESANITARIOREBANHO 
                                                       WHERE IDCONTROLESANITARIOREBANHO = ?" ,
                                                       ID).FirstOrDefault();
        }

        /// <summary>
        /// Builds one statement from three SELECTs with the same column list and runs it once. The
        /// first two SELECTs give pending rows, with PENDENTE 1 and ID -1, for controls due on the
        /// partner's current property links. The third SELECT gives the partner's recorded
        /// applications with PENDENTE 0. Each part is limited to controls that have a branch link
        /// in force for the session branch. The result is ordered by control and then by property
        /// link.
        /// </summary>
        public List<ControleSanitarioRebanho> GetControleSanitarioRebanhoPorParceiro(Int64 IDParceiro)
        {
            // The values must follow the order of the ? placeholders in the final text. In sql2
            // and in sql3, the two user IDs come first for sql1's joins, then the session branch
            // for FILIAL_E_PERFILACESSO.IDFILIAL, then the partner. In sql4, the two user IDs come
            // first, then the partner before the branch, as its WHERE is written. That makes
            // twelve values in all. Changing any part's placeholders means changing this list.
            List<Object> parametros = new List<Object>();
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdFilial());
            parametros.Add(IDParceiro);
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdFilial());
            parametros.Add(IDParceiro);
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(MobileContext.Instance.getIdUsuario());
            parametros.Add(IDParceiro);
            parametros.Add(MobileContext.Instance.getIdFilial());

            // Lists the property links currently held, with their property and partner. A posse or
            // arrendamento row shares its ID with the VINCULOIMOBILIARIO row it belongs to. A
            // posse counts while DATAVENDA is NULL or not before today. An arrendamento counts
            // while DATATERMINO is NULL or not before today. At least one of the two must count. A
            // NULL L.ATIVO is treated as active, and L.ELIMINADO must be 0. There is no partner
            // filter here; the outer queries apply P.IDPARCEIRO.
            string sqlPropriedade = @"SELECT P.IDPARCEIRO,
                                                     VI.IDVINCULOIMOBILIARIO,
                                                     PRO.IDPROPRIEDADE,
                                                     PRO.DESCRICAO PROPRIEDADE_DESCRICAO,
                                                     CASE 
                                                       WHEN POS.IDPOSSE IS NULL THEN 0
                                                       ELSE 1
                                                     END POSSE,
                                                     CASE
                                                       WHEN ARR.IDARRENDAMENTO IS NULL THEN 0
                                                       ELSE 1
                                                     END ARRENDAMENTO
                                                FROM PROPRIEDADE PRO 
                                               INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDPROPRIEDADE = PRO.IDPROPRIEDADE
                                               INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                                               INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                                                LEFT JOIN POSSE POS ON POS.IDPOSSE = VI.IDVINCULOIMOBILIARIO
                                                                   AND COALESCE(POS.DATAVENDA, CURRENT_DATE) >= CURRENT_DATE
                                                LEFT JOIN ARRENDAMENTO ARR ON ARR.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO
                                                                          AND COALESCE(ARR.DATATERMINO, CURRENT_DATE) >= CURRENT_DATE
                                               WHERE (POS.IDPOSSE IS NOT NULL OR ARR.IDARRENDAMENTO IS NOT NULL)
                                                 AND COALESCE(L.ATIVO, 1) = 1 
                                                 AND L.ELIMINADO = 0";

            // Lists control-to-branch links in force today, where a NULL end date is read as
            // today. Each link must have a CONTROLESANITARIOPERFILACESSO row in force. The profile
            // tables are chosen by CSPA.TIPO and joined with LEFT JOIN without a WHERE test, so
            // they can repeat rows but never drop them. Their two user placeholders still need
            // values every time sql1 is embedded. The final line is an SQL comment running to the
            // end of the text, so each embedding must start a new line before the closing
            // parenthesis.
            string sql1 = @"SELECT CSF.IDCONTROLESANITARIO, 
                                                        CSF.IDFILIAL, 
                                                        CSF.IDCONTROLESANITARIOFILIAL
                                                   FROM CONTROLESANITARIOFILIAL CSF
                                                  INNER JOIN CONTROLESANITARIOPERFILACESSO CSPA ON CSPA.IDCONTROLESANITARIO = CSF.IDCONTROLESANITARIO
                                                                                               AND CURRENT_DATE BETWEEN CSPA.DATAINICIOVIGENCIA AND COALESCE(CSPA.DATAFIMVIGENCIA, CURRENT_DATE)
                                                   LEFT JOIN PERFILACESSOWEB PAW ON PAW.IDPERFILACESSOWEB = CSPA.IDPERFILACESSO
                                                                                AND CSPA.TIPO = 'PERFILACESSOWEB'
                                                   LEFT JOIN PERFILUSUARIOFILIALWEB PUFW ON PUFW.IDPERFILACESSOWEB = PAW.IDPERFILACESSOWEB
                                                                                        AND PUFW.IDFILIAL = CSF.IDFILIAL
                                                                                        AND PUFW.IDUSUARIO = ?
                                                                                        AND CURRENT_DATE BETWEEN PUFW.DATAINICIOVIGENCIA AND COALESCE(PUFW.DATAFIMVIGENCIA, CURRENT_DATE)
                                                   LEFT JOIN PERFILACESSOPOCKET PAP ON PAP.IDPERFILACESSOPOCKET = CSPA.IDPERFILACESSO
                                                                                   AND CSPA.TIPO = 'PERFILACESSOPOCKET'
                                                   LEFT JOIN PERFILUSUARIOFILIALPOCKET PUFP ON PUFP.IDPERFILACESSOPOCKET = CSPA.IDPERFILACESSO
                                                                                           AND PUFP.IDFILIAL = CSF.IDFILIAL
                                                                                           AND PUFP.IDUSUARIO = ?
                                                                                           AND CURRENT_DATE BETWEEN PUFP.DATAINICIOVIGENCIA AND COALESCE(PUFP.DATAFIMVIGENCIA, CURRENT_DATE)
                                                  WHERE CURRENT_DATE BETWEEN CSF.DATAINICIOVIGENCIA AND COALESCE(CSF.DATAFIMVIGENCIA, CURRENT_DATE)
                                                    --AND(PUFW.IDUSUARIO IS NOT NULL OR PUFP.IDUSUARIO IS NOT NULL)";

            // Selects due controls that have no CONTROLESANITARIOVI row in force today for any
            // property, so they apply to every current property of the partner. A control is due
            // when it was never applied to the property, or when the whole months since its latest
            // application reach VALIDADEDAVACINA. Months are days divided by 30 and truncated: 95
            // days give 3 months and fall due at a validity of 3, while 89 days give 2 and do not.
            // The latest application is the row whose DATAAPLICACAO equals the maximum for the
            // same control, branch validity, property and CONTROLESANITARIOVI, and also the
            // maximum for the same control and property. A NULL
            // CONTROLESANITARIOVI is compared as -1 so that NULLs match each other. When the
            // property was never applied, the missing date becomes today, so both
            // DIASULTIMAAPLICACAO and MESESULTIMAAPLICACAO are 0. The -1 ID matches the new-record
            // marker of Salvar, so saving such a row inserts it.
            string sql2 = @"SELECT -1 AS IDCONTROLESANITARIOREBANHO,
                                   CS.IDCONTROLESANITARIO AS IDCONTROLESANITARIO,  
                                   CS.DESCRICAO AS CONTROLESANITARIO_DESCRICAO, 
                                   FILIAL_E_PERFILACESSO.IDCONTROLESANITARIOFILIAL AS IDCONTROLESANITARIOFILIAL,
                                   CSVI.IDCONTROLESANITARIOVI AS IDCONTROLESANITARIOVI,
                                   PRO.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO,
                                   PRO.PROPRIEDADE_DESCRICAO AS PROPRIEDADE_DESCRICAO,
                                   1 AS PENDENTE,
                                   CS.OBRIGATORIO AS OBRIGATORIO,
                                   CS.REQUERANALIZELEITE AS REQUERANALIZELEITE,
                                   CS.VALIDADEDAVACINA AS VALIDADEDAVACINA,
                                   NULL AS DATACADASTRO,
                                   NULL AS DATAAPLICACAO,
                                   CSR.DATAAPLICACAO AS DATAULTIMAAPLICACAO,
                                   CAST(JULIANDAY(CURRENT_DATE) - JULIANDAY(COALESCE(CSR.DATAAPLICACAO, CURRENT_DATE)) AS INT) AS DIASULTIMAAPLICACAO,
                                   (CAST(JULIANDAY(CURRENT_DATE) - JULIANDAY(COALESCE(CSR.DATAAPLICACAO, CURRENT_DATE)) AS INT)/30) AS MESESULTIMAAPLICACAO
                              FROM CONTROLESANITARIO CS 
                             INNER JOIN (" + sql1 + @"
                            ) FILIAL_E_PERFILACESSO ON FILIAL_E_PERFILACESSO.IDCONTROLESANITARIO = CS.IDCONTROLESANITARIO
                                                                                          AND FILIAL_E_PERFILACESSO.IDFILIAL = ?
                             CROSS JOIN (" + sqlPropriedade + @") PRO 
                             INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PRO.IDPARCEIRO
                              LEFT JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PRO.IDVINCULOIMOBILIARIO
                              LEFT JOIN CONTROLESANITARIOVI CSVI ON CSVI.IDCONTROLESANITARIO = CS.IDCONTROLESANITARIO
                                                                AND CURRENT_DATE BETWEEN CSVI.DATAINICIOVIGENCIA AND COALESCE(CSVI.DATAFIMVIGENCIA, CURRENT_DATE)
                              LEFT JOIN CONTROLESANITARIOREBANHO CSR ON CSR.IDCONTROLESANITARIO = CS.IDCONTROLESANITARIO
                                                                    AND CSR.IDVINCULOIMOBILIARIO = PRO.IDVINCULOIMOBILIARIO
                                                                    AND CSR.DATAAPLICACAO = (SELECT MAX(DATAAPLICACAO) 
                                                                                               FROM CONTROLESANITARIOREBANHO 
                                                                                              WHERE IDCONTROLESANITARIO = CSR.IDCONTROLESANITARIO
                                                                                                AND IDCONTROLESANITARIOFILIAL = CSR.IDCONTROLESANITARIOFILIAL
                                                                                                AND IDVINCULOIMOBILIARIO = CSR.IDVINCULOIMOBILIARIO
                                                                                                AND COALESCE(IDCONTROLESANITARIOVI, -1) = COALESCE(CSR.IDCONTROLESANITARIOVI, -1))
                                                                    AND CSR.DATAAPLICACAO = (SELECT MAX(DATAAPLICACAO)
                                                                                               FROM CONTROLESANITARIOREBANHO
                                                                                              WHERE IDCONTROLESANITARIO = CSR.IDCONTROLESANITARIO
                                                                                                AND IDVINCULOIMOBILIARIO = CSR.IDVINCULOIMOBILIARIO)
                             WHERE CS.ATIVO = 1
                               AND P.IDPARCEIRO = ?
                               AND CSVI.IDCONTROLESANITARIOVI IS NULL
                               AND (CSR.IDCONTROLESANITARIOREBANHO IS NULL OR (CAST(JULIANDAY('NOW') - JULIANDAY(CSR.DATAAPLICACAO) AS INT)/30) >= CS.VALIDADEDAVACINA)";

            // Selects due controls that are tied to a specific property by a CONTROLESANITARIOVI
            // row in force today for that same property link. Such a row is required here, while
            // sql2 requires its absence. Each matching CONTROLESANITARIOVI row yields its own
            // pending row. The latest application is found by control and property only, so an
            // application recorded under any CONTROLESANITARIOVI still counts toward the due test.
            // The filter measures time from 'NOW', while the output day and month columns measure
            // from CURRENT_DATE.
            string sql3 = @"SELECT -1 AS IDCONTROLESANITARIOREBANHO,
                             CS.IDCONTROLESANITARIO AS IDCONTROLESANITARIO,  
                             CS.DESCRICAO AS CONTROLESANITARIO_DESCRICAO, 
                             FILIAL_E_PERFILACESSO.IDCONTROLESANITARIOFILIAL AS IDCONTROLESANITARIOFILIAL,
                             CSVI.IDCONTROLESANITARIOVI AS IDCONTROLESANITARIOVI,
                             PRO.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO,
                             PRO.PROPRIEDADE_DESCRICAO AS PROPRIEDADE_DESCRICAO,
                             1 AS PENDENTE,
                             CS.OBRIGATORIO AS OBRIGATORIO,
                             CS.REQUERANALIZELEITE AS REQUERANALIZELEITE,
                             CS.VALIDADEDAVACINA AS VALIDADEDAVACINA,
                             NULL AS DATACADASTRO,
                             NULL AS DATAAPLICACAO,
                             CSR.DATAAPLICACAO AS DATAULTIMAAPLICACAO,
                             CAST(JULIANDAY(CURRENT_DATE) - JULIANDAY(COALESCE(CSR.DATAAPLICACAO, CURRENT_DATE)) AS INT) AS DIASULTIMAAPLICACAO,
                             (CAST(JULIANDAY(CURRENT_DATE) - JULIANDAY(COALESCE(CSR.DATAAPLICACAO, CURRENT_DATE)) AS INT)/30) AS MESESULTIMAAPLICACAO
                        FROM CONTROLESANITARIO CS 
                       INNER JOIN (" + sql1 + @"
                        ) FILIAL_E_PERFILACESSO ON FILIAL_E_PERFILACESSO.IDCONTROLESANITARIO = CS.IDCONTROLESANITARIO
                                                                                     AND FILIAL_E_PERFILACESSO.IDFILIAL = ?
                       CROSS JOIN (" + sqlPropriedade + @") PRO 
                       INNER JOIN PARCEIRO P ON P.IDPARCEIRO = PRO.IDPARCEIRO
                       INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = PRO.IDVINCULOIMOBILIARIO
                       INNER JOIN CONTROLESANITARIOVI CSVI ON CSVI.IDCONTROLESANITARIO = CS.IDCONTROLESANITARIO
                                                          AND CSVI.IDVINCULOIMOBILIARIO = VI.IDVINCULOIMOBILIARIO
                                                          AND CURRENT_DATE BETWEEN CSVI.DATAINICIOVIGENCIA AND COALESCE(CSVI.DATAFIMVIGENCIA, CURRENT_DATE)
                        LEFT JOIN CONTROLESANITARIOREBANHO CSR ON CSR.IDCONTROLESANITARIO = CS.IDCONTROLESANITARIO
                                                              AND CSR.IDVINCULOIMOBILIARIO = PRO.IDVINCULOIMOBILIARIO
                                                              AND CSR.DATAAPLICACAO = (SELECT MAX(DATAAPLICACAO) 
                                                                                         FROM CONTROLESANITARIOREBANHO 
                                                                                        WHERE IDCONTROLESANITARIO = CSR.IDCONTROLESANITARIO
                                                                                          AND IDCONTROLESANITARIOFILIAL = CSR.IDCONTROLESANITARIOFILIAL
                                                                                          AND IDVINCULOIMOBILIARIO = CSR.IDVINCULOIMOBILIARIO
                                                                                          AND COALESCE(IDCONTROLESANITARIOVI, -1) = COALESCE(CSR.IDCONTROLESANITARIOVI, -1))
                                                              AND CSR.DATAAPLICACAO = (SELECT MAX(DATAAPLICACAO)
                                                                                         FROM CONTROLESANITARIOREBANHO
                                                                                        WHERE IDCONTROLESANITARIO = CSR.IDCONTROLESANITARIO
                                                                                          AND IDVINCULOIMOBILIARIO = CSR.IDVINCULOIMOBILIARIO)
                       WHERE CS.ATIVO = 1
                         AND P.IDPARCEIRO = ?
                         AND (CSR.IDCONTROLESANITARIOREBANHO IS NULL OR (CAST(JULIANDAY('NOW') - JULIANDAY(CSR.DATAAPLICACAO) AS INT)/30) >= CS.VALIDADEDAVACINA)";

            // UNION, not UNION ALL, merges identical rows. Such rows appear when sql1 returns a
            // control's branch link once per matching access-profile row. They also appear when
            // two applications share the same latest DATAAPLICACAO, since neither part outputs the
            // application ID.
            string sqlUniao = sql2 + " UNION " + sql3;



            // Lists every recorded application on the partner's property links, with its real ID
            // and PENDENTE 0. The control only needs some branch link in force for the session
            // branch; it need not be the link stored on the application. Unlike the pending parts,
            // this part does not test CS.ATIVO or a current posse or arrendamento. Applications of
            // inactive controls and ended holdings therefore still appear. An application 61 full
            // days old shows DIASULTIMAAPLICACAO 61 and MESESULTIMAAPLICACAO 2.
            string sql4 = @"SELECT CSR.IDCONTROLESANITARIOREBANHO AS IDCONTROLESANITARIOREBANHO,
                             CS.IDCONTROLESANITARIO AS IDCONTROLESANITARIO,  
                             CS.DESCRICAO AS CONTROLESANITARIO_DESCRICAO, 
                             CSR.IDCONTROLESANITARIOFILIAL AS IDCONTROLESANITARIOFILIAL,
                             CSR.IDCONTROLESANITARIOVI AS IDCONTROLESANITARIOVI,
                             CSR.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO,
                             PRO.DESCRICAO AS PROPRIEDADE_DESCRICAO,
                             0 AS PENDENTE,
                             CS.OBRIGATORIO AS OBRIGATORIO,
                             CS.REQUERANALIZELEITE AS REQUERANALIZELEITE,
                             CS.VALIDADEDAVACINA,
                             CSR.DATACADASTRO AS DATACADASTRO,
                             CSR.DATAAPLICACAO AS DATAAPLICACAO,
                             CSR.DATAAPLICACAO AS DATAULTIMAAPLICACAO,
                             CAST(JULIANDAY('NOW') - JULIANDAY(CSR.DATAAPLICACAO) AS INT) AS DIASULTIMAAPLICACAO,
                             (CAST(JULIANDAY('NOW') - JULIANDAY(CSR.DATAAPLICACAO) AS INT)/30) AS MESESULTIMAAPLICACAO
                        FROM CONTROLESANITARIOREBANHO CSR
                       INNER JOIN CONTROLESANITARIO CS ON CS.IDCONTROLESANITARIO = CSR.IDCONTROLESANITARIO
                       INNER JOIN (" + sql1 + @"
                        ) FILIAL_E_PERFILACESSO ON FILIAL_E_PERFILACESSO.IDCONTROLESANITARIO = CS.IDCONTROLESANITARIO
                       INNER JOIN VINCULOIMOBILIARIO VI ON VI.IDVINCULOIMOBILIARIO = CSR.IDVINCULOIMOBILIARIO
                       INNER JOIN PROPRIEDADE PRO ON PRO.IDPROPRIEDADE = VI.IDPROPRIEDADE
                       INNER JOIN LOCAL L ON L.IDLOCAL = VI.IDLOCAL
                       INNER JOIN PARCEIRO P ON P.IDPARCEIRO = L.IDPARCEIRO
                       WHERE P.IDPARCEIRO = ?
                          AND FILIAL_E_PERFILACESSO.IDFILIAL = ?";

            // Pending rows carry ID -1 and PENDENTE 1, and recorded ones carry their own ID and 0.
            // This UNION therefore never merges the two kinds. A property whose last application
            // has expired shows both that application and a new pending row.
            string sql = sqlUniao + " UNION " + sql4;

            // The ORDER BY text is passed as its own argument. Its columns are the aliases shared
            // by all three parts.
            return Select<ControleSanitarioRebanho>(sql, parametros.ToArray(), @"ORDER BY IDCONTROLESANITARIO, IDVINCULOIMOBILIARIO");
        }
    }
}
