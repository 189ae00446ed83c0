/*
 * Builds SQL text that finds birthdays among natural-person partners, their contacts and the
 * founding dates of legal-person partners, and maps the rows into Aniversariante lists or a count
 * through the inherited Select and ExecuteScalarAsync. Every query is limited to partners with a
 * LOCAL row in a per-user location set, held as SQL text in a field and spliced into each IN
 * clause. That field is filled when the shared instance is built on the first read of Instance.
 * Queries are UNION ALL compounds of up to three branches (natural person, contact, legal person)
 * that compare day and month only, so the year never decides a match. The name search and the
 * count cover today only, while the paged overload takes an optional month-day window and an
 * optional single id; every method swallows exceptions, returning null for lists and 0 for the
 * count.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.aniversariantes;
using com.pelnedex.crm.domain.aniversariantes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.aniversariantes
{
    /// <summary>
    /// Repository over Aniversariante rows; the base Repository&lt;Aniversariante&gt; supplies the
    /// Select and ExecuteScalarAsync calls that every query here goes through.
    /// </summary>
    public class AniversariantesRepository : Repository<Aniversariante>, IAniversariantesRepository
    {

        private string SP_LOCALPORUSUARIO = utils.enuns.Attributes.KeyValueAttribute.GetFirst("Descricao", utils.enuns.DCEnums.Procedures.SP_LOCALPORUSUARIO).GetValue<string>().Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

        /// <summary>
        /// Cached instance; null until Instance is first read.
        /// </summary>
        private static AniversariantesRepository _Instance;
        public static AniversariantesRepository Instance
        {
            get
            {
                // The first read builds the instance, and with it SP_LOCALPORUSUARIO; every later
                // read returns that same object.
                if (_Instance == null)
                {
                    _Instance = new AniversariantesRepository();

                }
                return _Instance;
            }
        }

        /// <summary>
        /// Lists people whose DATANASCIMENTO or DATAFUNDACAO has today's day and month, optionally
        /// narrowed by a name fragment. The date comes back as dd/mm without the year, and the list
        /// is null when anything in the query throws.
        /// </summary>
        public List<Aniversariante> findParceirosAniversariantes(string nome = null)
        {
            // No placeholders are bound unless a name is given.
            object[] args = new object[] { };

            List<Aniversariante> anivesariantes = null;

            string queryNome = string.Empty;

            // Only a non-empty name adds the LIKE filter and its bound value.
            if (!nome.IsNullOrEmpty())
            {
                // Wraps the upper-cased name in % wildcards, e.g. "ana" becomes "%ANA%", which
                // matches any P.NOME containing that sequence anywhere.
                args = new object[] { "%" + nome.ToUpper() + "%" };
                // This clause is appended after the first (natural person) WHERE and again at the
                // very end, which lands after the third (legal person) WHERE; the contact branch
                // never receives it.
                queryNome = " AND P.NOME LIKE ?";
            }

            // The empty catch below swallows any exception from building or running the query,
            // leaving anivesariantes null.
            try
            {
                 // UNION ALL keeps rows from all three branches, so DISTINCT only removes
                 // duplicates inside one branch. A date such as 1990-05-10 matches on any 10 May,
                 // since only day and month are compared. CON is left-joined on the partner, so a
                 // partner with two contacts yields two rows differing only in CONTATO. IDADE
                 // subtracts the stored date from CURRENT_DATE; if both are ISO text, SQLite
                 // converts each to its leading year, e.g. 2024 - 1990 = 34.
                 string sql =
                            "SELECT DISTINCT P.IDPARCEIRO,\r\n" +
                                                "                (CURRENT_DATE-PF.DATANASCIMENTO) AS IDADE,\r\n" +
                                                "                STRFTIME('%d/%m', PF.DATANASCIMENTO) AS DATANASCIMENTO,\r\n" +
                                                "                P.NOME,\r\n" +
                                                "                PC.CELULAR AS TELEFONE,\r\n" +
                                                "                LC.ENDERECO,\r\n" +
                                                "                C.DESCRICAO AS CIDADE,\r\n" +
                                                "                P.EMAIL,\r\n" +
                                                "                CON.NOME AS CONTATO\r\n" +
                                "FROM PESSOAFISICA PF\r\n" +
                               "INNER JOIN PARCEIRO P ON PF.IDPESSOAFISICA = P.IDPARCEIRO\r\n" +
                                "LEFT JOIN PESSOAFISICACOMPLEMENTAR PC ON PC.IDPESSOAFISICA = PF.IDPESSOAFISICA\r\n" +
                                "LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                               "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                               "WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") AND STRFTIME('%d %m' ,PF.DATANASCIMENTO) = STRFTIME('%d %m',CURRENT_DATE)" + queryNome + "\r\n" +
                            "UNION ALL                                           \r\n" +
                                "SELECT DISTINCT PF.IDCONTATO,\r\n" +
                                                "                (CURRENT_DATE-PF.DATANASCIMENTO) AS IDADE,\r\n" +
                                                "                STRFTIME('%d/%m', PF.DATANASCIMENTO) AS DATANASCIMENTO,\r\n" +
                                                "                PF.NOME,\r\n" +
                                                "                PF.CELULAR AS TELEFONE,\r\n" +
                                                "                '' AS ENDERECO,\r\n" +
                                                "                '' AS CIDADE,\r\n" +
                                                "                PF.EMAIL,\r\n" +
                                                "                CON.NOME AS CONTATO\r\n" +
                                "FROM CONTATO PF\r\n" +
                               "INNER JOIN PARCEIRO P ON PF.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                "LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                               "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                               "WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") AND STRFTIME('%d %m' ,PF.DATANASCIMENTO) = STRFTIME('%d %m','now')\r\n" +
                             "\r\n" +
                            "UNION ALL                                           \r\n" +
                                 "SELECT DISTINCT P.IDPARCEIRO,\r\n" +
                                                 "(CURRENT_DATE-PJ.DATAFUNDACAO) AS IDADE,\r\n" +
                                                 "STRFTIME('%d/%m', PJ.DATAFUNDACAO) AS DATANASCIMENTO,\r\n" +
                                                 "P.NOME,\r\n" +
                                                 "'' AS TELEFONE,\r\n" +
                                                 "LC.ENDERECO,\r\n" +
                                                 "C.DESCRICAO AS CIDADE,\r\n" +
                                                 "P.EMAIL,\r\n" +
                                                 "CON.NOME AS CONTATO\r\n" +
                                   "FROM PESSOAJURIDICA PJ\r\n" +
                                  "INNER JOIN PARCEIRO P ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO\r\n" +
                                   "LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                   "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                   "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                                  "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                  "WHERE L.IDLOCAL IN(" + SP_LOCALPORUSUARIO + ") AND STRFTIME('%d %m' ,PJ.DATAFUNDACAO) = STRFTIME('%d %m', 'now')\r\n" +
                              queryNome;



                anivesariantes = this.Select<Aniversariante>(sql, args);

            }
            catch (Exception ex)
            {
            }

            // null when the query threw; otherwise the list Select produced.
            return anivesariantes;
        }

        /// <summary>
        /// Paged birthday search. With both dates it filters by a month-day window that ignores
        /// years; with idParceiro it narrows to one natural person (tipoAniversariante 0) or one
        /// contact plus the legal-person branch (1) and pages in SQL; without an id it returns all
        /// three branches and pages in memory. exibircontato adds a CONTATO column, and the result
        /// is null on any exception.
        /// </summary>
        public List<Aniversariante> findParceirosAniversariantes(DateTime? dataInicio, DateTime? dataFim, long? idParceiro, int tipoAniversariante, int startRowIndex = 0, int maximumRows = 50, bool exibircontato = false)
        {
            // Default bindings for the two LIMIT placeholders; replaced when idParceiro is given
            // and never passed on the path without an id.
            object[] args = new object[] { startRowIndex, maximumRows };

            List<Aniversariante> anivesariantes = null;

            string string_sql = string.Empty;

            // Both stay empty unless both dates are given, so a missing bound drops the date
            // filter and every date matches.
            string strDatanascimentoContato = "";
            string strDatanascimentoParceiro = "";
            
            // Both bounds are needed; a single date alone is ignored.
            if (dataInicio != null && dataFim != null)
            {
                // "0000" contains no DateTime format specifier and is copied literally, so 15
                // March of any year becomes '0000-03-15' and the year is dropped.
                string dataInicioFiltro = "'" + dataInicio.Value.ToString("0000-MM-dd") + "'";
                string dataFimFiltro = "'" + dataFim.Value.ToString("0000-MM-dd") + "'";
                // STRFTIME with the same literal 0000 prefix gives stored dates the same shape, so
                // BETWEEN compares month and day as text: bounds '0000-03-01' and '0000-03-31'
                // match every March date. A window crossing the year end, e.g. '0000-12-20' to
                // '0000-01-10', has its lower bound above its upper one and matches nothing.
                strDatanascimentoContato = " AND STRFTIME('0000-%m-%d',PF.DATANASCIMENTO) BETWEEN " + dataInicioFiltro + " AND " + dataFimFiltro;
                // Same window applied to legal persons' founding dates; only their branch uses it.
                strDatanascimentoParceiro = " AND STRFTIME('0000-%m-%d',PJ.DATAFUNDACAO) BETWEEN " + dataInicioFiltro + " AND " + dataFimFiltro; 
            }            

            try
            {
                // With an id, paging is done in SQL through the LIMIT suffix; without one, every
                // row is fetched and paged in memory below.
                if (idParceiro != null)
                {
                    // The id belongs to the single ? in the query text, while startRowIndex and
                    // maximumRows match the two in the LIMIT suffix.
                    args = new object[] { idParceiro.Value, startRowIndex, maximumRows };
                    // tipoAniversariante picks the branch set; any value other than 0 or 1 leaves
                    // string_sql empty.
                    if (tipoAniversariante == 0) //Pessoa Fisica
                    {
                        // Natural persons of one partner, matched on P.IDPARCEIRO, with
                        // DATANASCIMENTO returned as dd/mm/YYYY. The ,CON.NOME column is added
                        // only with exibircontato: without it DISTINCT folds the extra rows the
                        // CON left join creates, with it one row per contact name remains.
                        string_sql =
                                               "SELECT DISTINCT P.IDPARCEIRO,\r\n" +
                                                                                "                 (CURRENT_DATE-PF.DATANASCIMENTO) AS IDADE,\r\n" +
                                                                                "                 STRFTIME('%d/%m/%Y', PF.DATANASCIMENTO) AS DATANASCIMENTO,\r\n" +
                                                                                "                 P.NOME,\r\n" +
                                                                                "                 PC.CELULAR AS TELEFONE,\r\n" +
                                                                                "                 LC.ENDERECO,\r\n" +
                                                                                "                 C.DESCRICAO AS CIDADE,\r\n" +
                                                                                "                 P.EMAIL,\r\n" +
                                                                                "                 0 as TIPOANIVERSARIANTE\r\n" +
                                                                                "                 " + (exibircontato ? ",CON.NOME AS CONTATO" : "") + "\r\n" +
                                                   "FROM PESSOAFISICA PF\r\n" +
                                                  "INNER JOIN PARCEIRO P ON PF.IDPESSOAFISICA = P.IDPARCEIRO\r\n" +
                                                   "LEFT JOIN PESSOAFISICACOMPLEMENTAR PC ON PC.IDPESSOAFISICA = PF.IDPESSOAFISICA\r\n" +
                                                   "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                                   "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                                                   "LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                                  "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                                  "WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") " + strDatanascimentoContato + "\r\n" +
                                                    "AND P.IDPARCEIRO = ?";

                    }
                    else if (tipoAniversariante == 1) //CONTATOS
                    {
                        // The id is matched against PF.IDCONTATO, so here idParceiro carries a
                        // contact id. The contact branch uses the birthday window; the
                        // legal-person branch after UNION ALL has no id filter, uses the
                        // founding-date window and is also tagged 1, so it adds every legal
                        // partner in the user's locations that passes that window.
                        string_sql =
                                               "SELECT DISTINCT PF.IDCONTATO,\r\n" +
                                                                                "                 (CURRENT_DATE - PF.DATANASCIMENTO) AS IDADE,\r\n" +
                                                                                  "                 STRFTIME('%d/%m/%Y', PF.DATANASCIMENTO) AS DATANASCIMENTO,\r\n" +
                                                                                  "                 PF.NOME,\r\n" +
                                                                                "                 PF.CELULAR AS TELEFONE,\r\n" +
                                                                                "                 '' AS ENDERECO,\r\n" +
                                                                                "                 '' AS CIDADE,\r\n" +
                                                                                "                 PF.EMAIL,\r\n" +
                                                                                "                 1 as TIPOANIVERSARIANTE\r\n" +
                                                                                "                 "+ (exibircontato ? ",CON.NOME AS CONTATO" : "") + "\r\n" +
                                                   "FROM CONTATO PF\r\n" +
                                                  "INNER JOIN PARCEIRO P ON PF.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                                   "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                                   "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                                                   "LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                                  "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                                  "WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") " + strDatanascimentoContato + "\r\n" +
                                                    "AND PF.IDCONTATO = ?\r\n" +
                                 "\r\n" +
                                "UNION ALL                                           \r\n" +
                                 "SELECT DISTINCT P.IDPARCEIRO,\r\n" +
                                                 "(CURRENT_DATE-PJ.DATAFUNDACAO) AS IDADE,\r\n" +
                                                 "STRFTIME('%d/%m/%Y', PJ.DATAFUNDACAO) AS DATANASCIMENTO,\r\n" +
                                                 "P.NOME,\r\n" +
                                                 "'' AS TELEFONE,\r\n" +
                                                 "LC.ENDERECO,\r\n" +
                                                 "C.DESCRICAO AS CIDADE,\r\n" +
                                                 "P.EMAIL,\r\n" +
                                                 "1 as TIPOANIVERSARIANTE\r\n" +
                                                 (exibircontato ? ", CON.NOME AS CONTATO" : "") + "\r\n" +
                                   "FROM PESSOAJURIDICA PJ\r\n" +
                                  "INNER JOIN PARCEIRO P ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO\r\n" +
                                   "LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                   "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                   "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                                  "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                  "WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ")  " + strDatanascimentoParceiro + "\r\n" +
                                  "";

                    }

                    // In SQLite's LIMIT a,b form a is the offset and b the row count, e.g.
                    // startRowIndex 50 and maximumRows 50 give rows 51 to 100. There is no ORDER
                    // BY, so which rows land on a page follows the order SQLite produces.
                    anivesariantes = Select<Aniversariante>(string_sql, args, " LIMIT ?,?");
                }
                else
                {
                    // All three branches with no id filter: natural persons tagged 0, contacts and
                    // legal persons tagged 1. CONTATOPARCEIRO holds the partner's name in the
                    // first two branches and a contact name for legal persons, so a legal partner
                    // with several contacts appears once per contact even when exibircontato is
                    // false.
                    string_sql =
                                               "SELECT DISTINCT P.IDPARCEIRO,\n" +
                                                                                "                           (CURRENT_DATE-PF.DATANASCIMENTO) AS IDADE,\n" +
                                                                                "                           STRFTIME('%d/%m/%Y', PF.DATANASCIMENTO) AS DATANASCIMENTO,\n" +
                                                                                "                           P.NOME,\n" +
                                                                                "                           PC.CELULAR AS TELEFONE,\n" +
                                                                                "                           LC.ENDERECO,\n" +
                                                                                "                           C.DESCRICAO AS CIDADE,\n" +
                                                                                "                           P.EMAIL,\n" +
                                                                                "                           0 as TIPOANIVERSARIANTE,\n" +
                                                                                "                           P.NOME as CONTATOPARCEIRO\n" +
                                                                                "                           " + (exibircontato ? ",CON.NOME AS CONTATO" : "") + "\n" +
                                                   "              FROM PESSOAFISICA PF\n" +
                                                  "              INNER JOIN PARCEIRO P ON PF.IDPESSOAFISICA = P.IDPARCEIRO\n" +
                                                   "              LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\n" +
                                                   "              LEFT JOIN PESSOAFISICACOMPLEMENTAR PC ON PC.IDPESSOAFISICA = PF.IDPESSOAFISICA\n" +
                                                   "              LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\n" +
                                                   "              LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\n" +
                                                  "              INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\n" +
                                                  "              WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") " + strDatanascimentoContato + "\n" +
                                                  "\n" +
                                 "\r\n" +                                "            UNION ALL                                           \n" +
                                                  "\n" +
                                "             SELECT DISTINCT PF.IDCONTATO,\n" +
                                                                                "                             (CURRENT_DATE-PF.DATANASCIMENTO) AS IDADE,\n" +
                                                                                "                             STRFTIME('%d/%m/%Y', PF.DATANASCIMENTO) AS DATANASCIMENTO,\n" +
                                                                                "                             PF.NOME,\n" +
                                                                                "                             PF.CELULAR AS TELEFONE,\n" +
                                                                                "                             '' AS ENDERECO,\n" +
                                                                                "                             '' AS CIDADE,\n" +
                                                                                "                             PF.EMAIL,\n" +
                                                                                "                             1 as TIPOANIVERSARIANTE,\n" +
                                                                                "                             P.NOME as CONTATOPARCEIRO\n" +
                                                                                "                             " + (exibircontato ? ",CON.NOME AS CONTATO" : "") + "\n" +
                                                   "              FROM CONTATO PF\n" +
                                                  "              INNER JOIN PARCEIRO P ON PF.IDPARCEIRO = P.IDPARCEIRO\n" +
                                                   "              LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\n" +
                                                   "              LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\n" +
                                                   "              LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\n" +
                                                  "              INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\n" +
                                                  "              WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") " + strDatanascimentoContato + "\n" +
                                                  "\n" +
                                                 "            UNION ALL                                           \n" +
                                                  "\n" +
                                 "             SELECT DISTINCT P.IDPARCEIRO,\n" +
                                                                                "                             (CURRENT_DATE-PJ.DATAFUNDACAO) AS IDADE,\n" +
                                                                                "                             STRFTIME('%d/%m/%Y', PJ.DATAFUNDACAO) AS DATANASCIMENTO,\n" +
                                                                                "                             P.NOME,\n" +
                                                                                "                             '' AS TELEFONE,\n" +
                                                                                "                             LC.ENDERECO,\n" +
                                                                                "                             C.DESCRICAO AS CIDADE,\n" +
                                                                                "                             P.EMAIL,\n" +
                                                                                "                             1 as TIPOANIVERSARIANTE,\n" +
                                                                                "                             CON.NOME as CONTATOPARCEIRO\n" +
                                                                                "                             " + (exibircontato ? ",CON.NOME AS CONTATO" : "") + "\n" +
                                                   "              FROM PESSOAJURIDICA PJ\n" +
                                                  "              INNER JOIN PARCEIRO P ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO\n" +
                                                   "              LEFT JOIN CONTATO CON ON CON.IDPARCEIRO = P.IDPARCEIRO\n" +
                                                   "              LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\n" +
                                                   "              LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\n" +
                                                  "              INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\n" +
                                                  "              WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") " + strDatanascimentoParceiro + "\n" +
                                                  "\n" +
                                "            ";


                    // No args are passed because this text has no placeholders; the whole union is
                    // loaded and then Skip/Take pages it, e.g. startRowIndex 100 with maximumRows
                    // 50 keeps rows 101 to 150.
                    anivesariantes = Select<Aniversariante>(string_sql).Skip(startRowIndex).Take(maximumRows).ToList();
                }
                
            }
            catch (Exception ex)
            {
            }

            // null when any step threw, paging included.
            return anivesariantes;
        }

        /// <summary>
        /// Counts today's birthdays as distinct natural-person partner ids, distinct contact ids
        /// and distinct legal-person partner ids whose day and month match the current date.
        /// Because it counts ids rather than joined rows, it can be lower than the row count of the
        /// name search, which repeats a partner once per contact.
        /// </summary>
        public async Task<int> countParceirosAniversariantesAsync()
        {
            int resultado = 0;

            try
            {
                // Each inner SELECT yields exactly one COUNT row, so SUM adds three values, e.g. 2
                // + 5 + 1 = 8. The LC and C left joins cannot remove rows and feed neither the
                // count nor the WHERE, so they do not change which ids are counted.
                string sql = "SELECT SUM(QTDE) FROM ( \r\n" +
                                  "SELECT COUNT(DISTINCT(P.IDPARCEIRO)) AS QTDE\r\n" +
                                    "FROM PESSOAFISICA PF\r\n" +
                                   "INNER JOIN PARCEIRO P ON PF.IDPESSOAFISICA = P.IDPARCEIRO\r\n" +
                                    "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                    "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                                   "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                   "WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") AND STRFTIME('%d %m' ,PF.DATANASCIMENTO) = STRFTIME('%d %m','now') \r\n" +
                              "UNION ALL                                         \r\n" +
                                  "SELECT COUNT(DISTINCT(PF.IDCONTATO)) AS QTDE\r\n" +
                                    "FROM CONTATO PF\r\n" +
                                   "INNER JOIN PARCEIRO P ON PF.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                    "LEFT OUTER JOIN LOCAL LC ON LC.IDLOCAL = P.IDLOCALPADRAO\r\n" +
                                    "LEFT JOIN CIDADE C ON C.IDCIDADE = LC.IDCIDADE\r\n" +
                                   "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                   "WHERE L.IDLOCAL IN (" + SP_LOCALPORUSUARIO + ") AND STRFTIME('%d %m' ,PF.DATANASCIMENTO) = STRFTIME('%d %m','now')\r\n" +
                                "UNION ALL                                           \r\n" +
                                    "SELECT COUNT(DISTINCT(P.IDPARCEIRO)) AS QTDE\r\n" +
                                     "FROM PESSOAJURIDICA PJ\r\n" +
                                    "INNER JOIN PARCEIRO P ON PJ.IDPESSOAJURIDICA = P.IDPARCEIRO\r\n" +
                                    "INNER JOIN LOCAL L ON L.IDPARCEIRO = P.IDPARCEIRO\r\n" +
                                     "WHERE L.IDLOCAL IN(" + SP_LOCALPORUSUARIO + ") AND STRFTIME('%d %m' ,PJ.DATAFUNDACAO) = STRFTIME('%d %m', 'now')\r\n" +
                                ")";

                // The single SUM value is read back as an int through the base repository.
                resultado = await this.ExecuteScalarAsync<int>(sql);
            }
            catch (Exception ex)
            {
            }

            // 0 both when nobody matches and when the query threw.
            return resultado;
        }
    }
}
