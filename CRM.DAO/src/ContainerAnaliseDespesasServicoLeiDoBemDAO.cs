/*
 * Reads report data for travel expenses that are split across attendance services through
 * DESPESALEIDOBEM rows, and maps each result row into
 * ContainerAnaliseDespesasServicoLeiDoBemDados. Every method follows the same steps: open a query
 * from Contexto.Util.SQLQueryNewInstance on the DAO's TransactionDB, build the SQL text, append
 * optional filters, set named parameters, and return the list from Open. The query is disposed
 * when its using block ends. The per-expense lookups take an IDDESPESAVIAGEM, a column that
 * GetListDadosRelatorioDespesa returns. The professional lists, which are filtered by branch and
 * by the current context user's hierarchy, supply the user ids that the other reports accept as
 * filters.
 */
using CRM.DAO.interfaces;
using CRM.Entidades;
using CRM.Entidades.container;
using System;
using System.Collections.Generic;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Data access for the expense analysis reports. Every query selects into
    /// ContainerAnaliseDespesasServicoLeiDoBemDados, so each method fills only the properties that
    /// its own column aliases match.
    /// </summary>
    public class ContainerAnaliseDespesasServicoLeiDoBemDAO : AbstractDAO<ContainerAnaliseDespesasServicoLeiDoBemDados>
    {
        /// <summary>
        /// Both arguments are optional and go to AbstractDAO. Each method passes TransactionDB to
        /// SQLQueryNewInstance, so a caller that supplies a transaction runs these reads inside it.
        /// </summary>
        public ContainerAnaliseDespesasServicoLeiDoBemDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Lists one row per travel expense in a branch and date range, and only for expenses that
        /// have at least one DESPESALEIDOBEM row. IDUsuario narrows the list to one professional;
        /// null keeps all of them.
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetListDadosRelatorioDespesa(long IDFilial, long? IDUsuario, DateTime DataInicio, DateTime DataTermino)
        {
            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // The DESPESALEIDOBEM join repeats an expense once for each of its service rows,
                // but no column from that table is selected. DISTINCT folds those copies back into
                // one row: an expense split across three services yields one row, not three.
                // VALOR, VALORUNITARIO and VALORTOTAL all take D2.VALOR. The branch filter uses
                // the trip's branch (V2.IDFILIAL), and BETWEEN includes both dates.
                Qry.SQL = @"SELECT DISTINCT 
                                     D.IDDESPESA, 
                                     D.DESCRICAO AS DESCRICAODESPESA, 
                                     D2.IDDESPESAVIAGEM, 
                                     D2.FORNECEDOR AS DESCRICAOFORNECEDOR,
                                     D2.QUANTIDADE AS QUANTIDADEDESPESA, 
                                     D2.VALOR AS VALOR,
                                     D2.VALOR AS VALORUNITARIO,
                                     D2.VALOR AS VALORTOTAL,
                                     D2.DATA AS DATADESPESA,
                                     U.IDUSUARIO AS PROFISSIONAL,
                                     U.NOME as PROFISSIONALNOME,
                                     D2.NUMERODOCUMENTO AS NUMERODOC
                                FROM  DESPESA D 
                                INNER JOIN DESPESAVIAGEM D2 ON D2.IDDESPESA = D.IDDESPESA 
                                INNER JOIN DESPESALEIDOBEM DLB ON DLB.IDDESPESAVIAGEM = D2.IDDESPESAVIAGEM 
                                INNER JOIN SERVICOATENDIMENTO S ON S.IDSERVICOATENDIMENTO = DLB.IDSERVICOATENDIMENTO 
                                INNER JOIN SERVICO S2 ON S.IDSERVICO = S2.IDSERVICO 
                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = S.IDATENDIMENTO 
                                INNER JOIN VIAGEM V2 ON V2.IDVIAGEM = D2.IDVIAGEM
                                INNER JOIN USUARIO U ON U.IDUSUARIO = V2.IDUSUARIO
                                INNER JOIN FILIAL FL ON FL.IDFILIAL = V2.IDFILIAL 
                              WHERE FL.IDFILIAL = @IDFILIAL 
                              AND D2.DATA BETWEEN @DATAINICIO AND @DATATERMINO ";

                // The user condition and its parameter are added together, so the SQL never refers
                // to @IDUSUARIO unless it has a value.
                if (IDUsuario.HasValue)
                {
                    Qry.SQL += @" AND U.IDUSUARIO = @IDUSUARIO ";
                    Qry.ParamByName["IDUSUARIO"] = IDUsuario;
                }

                Qry.ParamByName["IDFILIAL"] = IDFilial;
                Qry.ParamByName["DATAINICIO"] = DataInicio;
                Qry.ParamByName["DATATERMINO"] = DataTermino;

                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }

        /// <summary>
        /// Returns the service split of one travel expense, with one row per DESPESALEIDOBEM row.
        /// Each row gives the percentage, the amount, the attendance start date and the service
        /// description. An expense with no split rows returns an empty list because every join is
        /// inner.
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetListDadosRelatorioLeiDoBem(long IDDespesaViagem)
        {
            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // There is no DISTINCT here, so two split rows with identical values both appear.
                // The filter on D2.IDDESPESAVIAGEM is the only restriction; branch and user play
                // no part.
                Qry.SQL = @"SELECT 
                                     DLB.PERCENTUAL AS PERCENTUAL,
                                     DLB.VALOR AS VALORLEIDOBEM,
                                     A.DATAINICIO AS DATAATENDIMENTO,
                                     S2.DESCRICAO AS DESCRICAOSERVICO
                                FROM  DESPESA D 
                                INNER JOIN DESPESAVIAGEM D2 ON D2.IDDESPESA = D.IDDESPESA 
                                INNER JOIN DESPESALEIDOBEM DLB ON DLB.IDDESPESAVIAGEM = D2.IDDESPESAVIAGEM 
                                INNER JOIN SERVICOATENDIMENTO S ON S.IDSERVICOATENDIMENTO = DLB.IDSERVICOATENDIMENTO 
                                INNER JOIN SERVICO S2 ON S.IDSERVICO = S2.IDSERVICO 
                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = S.IDATENDIMENTO 
                                INNER JOIN VIAGEM V2 ON V2.IDVIAGEM = D2.IDVIAGEM
                                INNER JOIN USUARIO U ON U.IDUSUARIO = V2.IDUSUARIO
                                INNER JOIN FILIAL FL ON FL.IDFILIAL = V2.IDFILIAL 
                              WHERE D2.IDDESPESAVIAGEM = @IDDESPESAVIAGEM";

                Qry.ParamByName["IDDESPESAVIAGEM"] = IDDespesaViagem;

                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }

        /// <summary>
        /// Sums DESPESALEIDOBEM.VALOR per expense description for a branch and date range,
        /// optionally limited to several professionals.
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetTotaisLeiDoBem(long IDFilial, List<long?> ListIDUsuario, DateTime DataInicio, DateTime DataTermino)
        {
            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Rows are grouped by D.DESCRICAO alone. Two different DESPESA records with the
                // same description therefore add into one total. For example, split amounts of 100
                // and 50 under the same description give a single row with VALORTOTALLEIDOBEM 150.
                Qry.SQL = @"SELECT 
		                            SUM(DLB.VALOR) AS VALORTOTALLEIDOBEM,
		                            D.DESCRICAO AS DESCRICAODESPESA
                                FROM  DESPESA D 
                                INNER JOIN DESPESAVIAGEM D2 ON D2.IDDESPESA = D.IDDESPESA 
                                INNER JOIN DESPESALEIDOBEM DLB ON DLB.IDDESPESAVIAGEM = D2.IDDESPESAVIAGEM 
                                INNER JOIN SERVICOATENDIMENTO S ON S.IDSERVICOATENDIMENTO = DLB.IDSERVICOATENDIMENTO 
                                INNER JOIN SERVICO S2 ON S.IDSERVICO = S2.IDSERVICO 
                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = S.IDATENDIMENTO 
                                INNER JOIN VIAGEM V2 ON V2.IDVIAGEM = D2.IDVIAGEM
                                INNER JOIN USUARIO U ON U.IDUSUARIO = V2.IDUSUARIO
                                INNER JOIN FILIAL FL ON FL.IDFILIAL = V2.IDFILIAL 
                              WHERE FL.IDFILIAL = @IDFILIAL 
                              AND D2.DATA BETWEEN @DATAINICIO AND @DATATERMINO ";

                // A null or empty list adds no user condition, so every professional in the branch
                // is totalled.
                if (ListIDUsuario != null && ListIDUsuario.Count > 0)
                {
                    // The ids are written into the SQL text, not bound as parameters. For example,
                    // [3, 7] becomes "3,7", which gives IN(3,7).
                    string IDsUsuario = string.Join(",", ListIDUsuario);

                    Qry.SQL += $@" AND U.IDUSUARIO IN({IDsUsuario}) ";
                }

                // GROUP BY has to be appended after every WHERE condition, which is why it is
                // added last.
                Qry.SQL += @" GROUP BY D.DESCRICAO";

                Qry.ParamByName["IDFILIAL"] = IDFilial;
                Qry.ParamByName["DATAINICIO"] = DataInicio;
                Qry.ParamByName["DATATERMINO"] = DataTermino;

                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }

        /// <summary>
        /// Builds the spreadsheet rows, one per attendance service that has split expenses. It
        /// accepts several branches and optionally several professionals, over an inclusive date
        /// range.
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetListDadosRelatorioExcel(List<long> listIDFilial, List<long?> listIDUsuario, DateTime dataInicio, DateTime dataFinal)
        {
            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Branch ids are inlined with string.Join and matched against the trip's branch.
                // REGIONAL comes from the attendance's branch location instead. VISITAFAZENDA is 1
                // when the service row has a property or a VINCULOIMOBILIARIO id, and 0 otherwise.
                // CHECKIN is latitude and longitude joined with no separator. STRING_AGG collects
                // the split amounts and their ids into comma-separated text, so amounts 10.5 and
                // 20 become "10.5,20". The LEFT JOINs keep rows that have no location, city or
                // service.
                Qry.SQL = $@"SELECT DISTINCT A.IDATENDIMENTO,
                                                LF.DESCRICAO AS REGIONAL,
                                                U.NOME AS NOMEUSUARIO,
                                                P.NOME AS PRODUTOR,
                                                CI.DESCRICAO AS CIDADEPRODUTOR,
                                                CASE WHEN ST.IDPROPRIEDADE IS NOT NULL OR ST.IDVINCULOIMOBILIARIO IS NOT NULL THEN 1 ELSE 0 END AS VISITAFAZENDA,
                                                A.DATAINICIO AS DATAVISITA,
                                                A.LATITUDE || A.LONGITUDE AS CHECKIN,
                                                S.DESCRICAO AS OBJETIVOVISITA,
                                                S.DESCRICAO AS ATIVIDADERELACIONADA,
                                                ST.TEMPO AS HORAS,
                                                ST.QUILOMETRAGEM AS KMTOTAL,
                                                STRING_AGG(CAST(DB.VALOR AS TEXT), ',') AS VALOR,
                                                ST.IDSERVICOATENDIMENTO,
                                                P.IDPARCEIRO,
                                                A.IDUSUARIO,
                                                STRING_AGG(CAST(DB.IDDESPESALEIDOBEM AS TEXT), ',') AS IDDESPESALEIDOBEM
                                            FROM  DESPESA D
                                            INNER JOIN DESPESAVIAGEM DV ON DV.IDDESPESA = D.IDDESPESA
                                            INNER JOIN DESPESALEIDOBEM DB ON DB.IDDESPESAVIAGEM = DV.IDDESPESAVIAGEM
                                            INNER JOIN SERVICOATENDIMENTO ST ON ST.IDSERVICOATENDIMENTO = DB.IDSERVICOATENDIMENTO
                                            INNER JOIN ATENDIMENTO A ON ST.IDATENDIMENTO = A.IDATENDIMENTO
                                            INNER JOIN FILIAL F ON A.IDFILIAL = F.IDFILIAL
                                            INNER JOIN LOCAL LF ON LF.IDLOCAL = F.IDLOCAL
                                            INNER JOIN VIAGEM V ON V.IDVIAGEM = DV.IDVIAGEM
                                            INNER JOIN USUARIO U ON V.IDUSUARIO = U.IDUSUARIO
                                            INNER JOIN PARCEIRO P ON P.IDPARCEIRO = A.IDPARCEIRO
                                            LEFT JOIN LOCAL LA ON LA.IDLOCAL = A.IDLOCAL
                                            LEFT JOIN CIDADE CI ON LA.IDCIDADE = CI.IDCIDADE
                                            LEFT JOIN SERVICO S ON S.IDSERVICO = ST.IDSERVICO
                                            WHERE V.IDFILIAL IN({string.Join(",", listIDFilial)})
                                            AND DV.DATA >= @DATAINICO
                                            AND DV.DATA <= @DATAFIM";

                // DATAINICO is the spelling used in the SQL text, so the parameter name must match
                // it exactly.
                Qry.ParamByName["DATAINICO"] = dataInicio;
                Qry.ParamByName["DATAFIM"] = dataFinal;

                // As with the branches, user ids are inlined. A null or empty list keeps every
                // user.
                if (listIDUsuario != null && listIDUsuario.Count > 0)
                {
                    Qry.SQL += $@" AND U.IDUSUARIO IN ({string.Join(",", listIDUsuario)}) ";
                }

                // Grouping on these columns makes STRING_AGG collapse each attendance service's
                // split rows into one line. Output aliases such as REGIONAL and HORAS are used as
                // grouping keys.
                Qry.SQL += @" GROUP BY A.IDATENDIMENTO, 

                                                     REGIONAL, 
				                                     NOMEUSUARIO,
				                                     PRODUTOR,
				                                     CIDADEPRODUTOR,
				                                     VISITAFAZENDA, 
				                                     OBJETIVOVISITA,
				                                     HORAS,
				                                     KMTOTAL, 
				                                     ST.IDSERVICOATENDIMENTO,
				                                     P.IDPARCEIRO";


                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }

        /// <summary>
        /// Lists the professionals available for selection in one branch. It is limited to the
        /// users returned by SP_USUARIOHIERARQUIA for the current context user, and can be narrowed
        /// further to one chosen user.
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetListProfisssionais(long IDFilial, long? IDUsuario)
        {
            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // A user linked to the branch more than once through USUARIOFILIAL would repeat.
                // DISTINCT, together with the GROUP BY added below, keeps one row per user.
                Qry.SQL = @"SELECT DISTINCT U.IDUSUARIO, U.NOME AS PROFISSIONALNOME
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     INNER JOIN USUARIOFILIAL U2  ON U2.IDUSUARIO  = UH.IDUSUARIO
                                     INNER JOIN FILIAL F ON F.IDFILIAL = U2.IDFILIAL 
                                     WHERE F.IDFILIAL = @IDFILIAL";

                // The chosen user is bound as IDUSUARIOSELECIONADO because @IDUSUARIO is already
                // taken by the hierarchy function's argument.
                if (IDUsuario.HasValue)
                {
                    Qry.SQL += " AND U.IDUSUARIO = @IDUSUARIOSELECIONADO";
                    Qry.ParamByName["IDUSUARIOSELECIONADO"] = IDUsuario;
                }

                Qry.SQL += "  GROUP BY U.IDUSUARIO ORDER BY U.IDUSUARIO ";
                Qry.ParamByName["IDFILIAL"] = IDFilial;
                // The hierarchy always starts from Contexto.Instance.IDUsuario, not from the
                // IDUsuario argument.
                Qry.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }

        /// <summary>
        /// Works like GetListProfisssionais, but matches any branch in ListIDFilial. The branch ids
        /// are inlined into the SQL with string.Join, so [1, 4] becomes IN (1,4).
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetListProfisssionaisByListIDFilial(List<long> ListIDFilial, long? IDUsuario)
        {
            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                Qry.SQL = $@"SELECT DISTINCT U.IDUSUARIO, U.NOME AS PROFISSIONALNOME
                                     FROM
                                         USUARIO U
                                     INNER JOIN SP_USUARIOHIERARQUIA(@IDUSUARIO) UH on UH.IDUSUARIO = U.IDUSUARIO
                                     INNER JOIN USUARIOFILIAL U2  ON U2.IDUSUARIO  = UH.IDUSUARIO
                                     INNER JOIN FILIAL F ON F.IDFILIAL = U2.IDFILIAL 
                                     WHERE F.IDFILIAL IN ({string.Join(",", ListIDFilial)})";

                if (IDUsuario.HasValue)
                {
                    Qry.SQL += " AND U.IDUSUARIO = @IDUSUARIOSELECIONADO";
                    Qry.ParamByName["IDUSUARIOSELECIONADO"] = IDUsuario;
                }

                Qry.SQL += "  GROUP BY U.IDUSUARIO ORDER BY U.IDUSUARIO ";
                Qry.ParamByName["IDUSUARIO"] = Contexto.Instance.IDUsuario;
                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }

        /// <summary>
        /// Keeps only those users from IDsUsuario who have at least one split expense on a trip in
        /// the given branch. No date range applies.
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetListProfisssionaisComDados(long IDFilial, long?[] IDsUsuario)
        {
            // Returns early for a null or empty array, so the IN list below is only built when
            // there is at least one id.
            if (IDsUsuario == null || IDsUsuario.Length == 0)
                return new List<ContainerAnaliseDespesasServicoLeiDoBemDados>();

            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Every user's expenses would repeat across the joins. Grouping by U.IDUSUARIO
                // returns each qualifying user once, however many expenses they have.
                Qry.SQL = $@"SELECT 
                                    U.IDUSUARIO, 
                                    U.NOME AS PROFISSIONALNOME
                                FROM  DESPESA D 
                                INNER JOIN DESPESAVIAGEM D2 ON D2.IDDESPESA = D.IDDESPESA 
                                INNER JOIN DESPESALEIDOBEM DLB ON DLB.IDDESPESAVIAGEM = D2.IDDESPESAVIAGEM 
                                INNER JOIN SERVICOATENDIMENTO S ON S.IDSERVICOATENDIMENTO = DLB.IDSERVICOATENDIMENTO 
                                INNER JOIN SERVICO S2 ON S.IDSERVICO = S2.IDSERVICO 
                                INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = S.IDATENDIMENTO 
                                INNER JOIN VIAGEM V2 ON V2.IDVIAGEM = D2.IDVIAGEM
                                INNER JOIN USUARIO U ON U.IDUSUARIO = V2.IDUSUARIO
                                INNER JOIN FILIAL FL ON FL.IDFILIAL = V2.IDFILIAL 
                                LEFT JOIN FORNECEDOR F ON F.IDFORNECEDOR = D2.IDFORNECEDOR
                              WHERE FL.IDFILIAL = @IDFILIAL
                              AND U.IDUSUARIO IN ({string.Join(",", IDsUsuario)}) 
                              GROUP BY U.IDUSUARIO";

                Qry.ParamByName["IDFILIAL"] = IDFilial;

                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }

        /// <summary>
        /// Returns the attachment images of one travel expense. Images are found only when that
        /// expense has at least one DESPESALEIDOBEM row, because the join to that table is inner.
        /// </summary>
        public List<ContainerAnaliseDespesasServicoLeiDoBemDados> GetImagemAnexo(long IDDespesaViagem)
        {
            using (ISQLQuery Qry = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {
                // Several split rows would repeat each attachment. DISTINCT on IMAGEM removes
                // those copies, and it also merges attachments whose image content is identical.
                Qry.SQL = @"SELECT DISTINCT D.IMAGEM AS IMAGEMANEXO
                              FROM DESPESAANEXO D
                                INNER JOIN DESPESAVIAGEM D2 ON D2.IDDESPESAVIAGEM = D.IDDESPESAVIAGEM 
                                INNER JOIN DESPESALEIDOBEM D3 ON D3.IDDESPESAVIAGEM = D2.IDDESPESAVIAGEM 
                              WHERE D.IDDESPESAVIAGEM = @IDDESPESAVIAGEM ";

                Qry.ParamByName["IDDESPESAVIAGEM"] = IDDespesaViagem;

                return Qry.Open<ContainerAnaliseDespesasServicoLeiDoBemDados>();
            }
        }
    }
}
