/*
 * Gives the quote screens read and write access to COTACAOITEM lines that have a formulator. Every
 * method opens its own query object on the shared TransactionDB, sets the SQL text and binds named
 * parameters. It then either maps the rows to CotacaoFormulador entities or reports whether
 * exactly one row was affected. One read lists every formulator line and three joined reads add
 * description columns. Salvar first runs the per-formulator read and then calls Inserir or
 * Atualizar, so a save costs one full joined query before its write. Every read filters on
 * IDFORMULADOR IS NOT NULL, so lines without a formulator are never returned here.
 */
using System.Collections.Generic;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;


namespace CRM.DAO.dao
{
    /// <summary>
    /// Reads and writes COTACAOITEM rows that carry a formulator, meaning IDFORMULADOR is not null.
    /// Every statement runs through a query object bound to the injected transaction, and that
    /// object is disposed when its method returns.
    /// </summary>
    public class CotacaoFormuladorDAO : AbstractDAO<CotacaoFormulador>
    {
        /// <summary>
        /// Both arguments are optional and go to the base class as given, so a DAO built without
        /// them passes null for each.
        /// </summary>
        public CotacaoFormuladorDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null)
            : base(TransactionDB, Controller)
        {
        }

        /// <summary>
        /// Lists formulator lines from every quote, ordered by formulator so that lines of the same
        /// formulator come out together. Only COTACAOITEM columns are read and no description
        /// tables are joined, so product, site, price table and season names stay unfilled in these
        /// results.
        /// </summary>
        public List<CotacaoFormulador> GetCotacaoFormulador()
        {
            // The return sits inside the using block, so the result of Open is evaluated before
            // the query object is disposed at the closing brace.
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // These 27 COTACAOITEM columns are the same ones, in the same order, that open the
                // three joined queries below. An entity mapped here therefore agrees with one
                // mapped there on every stored field.
                sql.SQL = @"SELECT C.IDCOTACAOITEM,
                                    C.IDCOTACAO,
                                    C.TIPOITEM,
                                    C.IDPRODUTO,
                                    C.IDFORMULADOR,
                                    C.UNIDADEMEDIDAVENDA,
                                    C.IDLOCALENTREGA,
                                    C.IDFILIALDISTRIBUICAO,
                                    C.IDTABELADEPRECO,
                                    C.QUANTIDADE,
                                    C.VALORTABELA,
                                    C.VALORUNITARIO,
                                    C.VALORDESCONTO,
                                    C.PERCENTUALDESCONTO,
                                    C.VALORALVO,
                                    C.VALORTOTAL,
                                    C.VALORFINANCEIRO,
                                    C.PERCENTUALALVO,
                                    C.IDEMBALAGEM,
                                    C.DESCONTOEMBALAGEMPORTON,
                                    C.FRETEUNITARIOPORTON,
                                    C.FRETENEGOCIADOPORTON,
                                    C.IDSAFRA,
                                    C.IDAGENTE,
                                    C.PERCENTUALCOMISSAOAGENTE,
                                    C.OBSERVACAO,
                                    C.DATAENTREGA
                               FROM COTACAOITEM C 
                                WHERE C.IDFORMULADOR IS NOT NULL
                              ORDER BY C.IDFORMULADOR";

                // Open maps each row into one entity. Within a single IDFORMULADOR the ORDER BY
                // sets no further order, so lines of the same formulator may come back in any
                // order.
                return sql.Open<CotacaoFormulador>();
            }
        }

        /// <summary>
        /// Matches the parameter against C.IDFORMULADOR, not against the line id. When a formulator
        /// has several lines, only the first row returned is mapped.
        /// </summary>
        public CotacaoFormulador GetCotacaoFormulador(long IDCotacaoFormulador)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The INNER JOINs drop any line whose product, delivery site, distribution branch,
                // price table or season has no matching row, so a line stored in COTACAOITEM can
                // still return nothing here. The LEFT JOIN on USUARIOPRODUTO repeats a line once
                // per matching row. For example, a product listed three times there gives three
                // rows for one line. FORMULADOR and AGENTE always come back as empty strings.
                // EMBALAGEM has no table prefix, so adding a joined table with a column of that
                // name would make the query ambiguous.
                sql.SQL = @"SELECT C.IDCOTACAOITEM,
                                    C.IDCOTACAO,
                                    C.TIPOITEM,
                                    C.IDPRODUTO,
                                    C.IDFORMULADOR,
                                    C.UNIDADEMEDIDAVENDA,
                                    C.IDLOCALENTREGA,
                                    C.IDFILIALDISTRIBUICAO,
                                    C.IDTABELADEPRECO,
                                    C.QUANTIDADE,
                                    C.VALORTABELA,
                                    C.VALORUNITARIO,
                                    C.VALORDESCONTO,
                                    C.PERCENTUALDESCONTO,
                                    C.VALORALVO,
                                    C.VALORTOTAL,
                                    C.VALORFINANCEIRO,
                                    C.PERCENTUALALVO,
                                    C.IDEMBALAGEM,
                                    C.DESCONTOEMBALAGEMPORTON,
                                    C.FRETEUNITARIOPORTON,
                                    C.FRETENEGOCIADOPORTON,
                                    C.IDSAFRA,
                                    C.IDAGENTE,
                                    C.PERCENTUALCOMISSAOAGENTE,
                                    C.OBSERVACAO,
                                    C.DATAENTREGA,

                                    P.DESCRICAO AS PRODUTO,
                                    '' AS  FORMULADOR,
                                    LE.DESCRICAO AS LOCALENTREGA,
                                    LD.DESCRICAO AS FILIALDISTRIBUICAO,
                                    TP.DESCRICAO AS TABELADEPRECO,
                                    EMBALAGEM,
                                    SA.DESCRICAO AS SAFRA,
                                    '' As AGENTE,
                                    CDP.IDCLASSEDEPRODUTO,
                                    CDP.DESCRICAO AS CLASSEDEPRODUTO
                                      
                               FROM COTACAOITEM C
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = C.IDPRODUTO)
                               INNER JOIN LOCAL LE ON LE.IDLOCAL = C.IDLOCALENTREGA
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = C.IDFILIALDISTRIBUICAO
                               INNER JOIN LOCAL LD ON LD.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = C.IDTABELADEPRECO
                               INNER JOIN SAFRA SA ON SA.IDSAFRA = C.IDSAFRA 

                              LEFT  JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = C.IDPRODUTO)
                              LEFT JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE C.IDFORMULADOR = @IDFORMULADOR AND C.IDFORMULADOR IS NOT NULL";

                // A long always holds a value, so this lookup can't be asked for lines without a
                // formulator. An id that matches no line makes the query return no rows.
                sql.ParamByName["IDFORMULADOR"] = IDCotacaoFormulador;

                // OpenFirstOrDefault keeps the first mapped row, or gives the type's default when
                // no row comes back. The query has no ORDER BY, so when a formulator has several
                // lines, or one line repeated by USUARIOPRODUTO, the database decides which row is
                // first.
                return sql.OpenFirstOrDefault<CotacaoFormulador>();
            }
        }

        /// <summary>
        /// Runs the same query as the single lookup but keeps every row, including repeats caused
        /// by the USUARIOPRODUTO join. There is no ORDER BY, so the database decides the row order.
        /// </summary>
        public List<CotacaoFormulador> GetCotacaoFormuladorPorFormulador(long IDFormulador)
        {
            // Each call builds a new query object, so nothing from an earlier lookup in this DAO
            // is reused.
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The LEFT JOINs to PRODUTOCLASSE and CLASSEDEPRODUTO hang off the USUARIOPRODUTO
                // match. A product with no USUARIOPRODUTO row still comes back once, with
                // IDCLASSEDEPRODUTO and CLASSEDEPRODUTO null. A product class exists in these
                // results only through a USUARIOPRODUTO row.
                sql.SQL = @"SELECT C.IDCOTACAOITEM,
                                    C.IDCOTACAO,
                                    C.TIPOITEM,
                                    C.IDPRODUTO,
                                    C.IDFORMULADOR,
                                    C.UNIDADEMEDIDAVENDA,
                                    C.IDLOCALENTREGA,
                                    C.IDFILIALDISTRIBUICAO,
                                    C.IDTABELADEPRECO,
                                    C.QUANTIDADE,
                                    C.VALORTABELA,
                                    C.VALORUNITARIO,
                                    C.VALORDESCONTO,
                                    C.PERCENTUALDESCONTO,
                                    C.VALORALVO,
                                    C.VALORTOTAL,
                                    C.VALORFINANCEIRO,
                                    C.PERCENTUALALVO,
                                    C.IDEMBALAGEM,
                                    C.DESCONTOEMBALAGEMPORTON,
                                    C.FRETEUNITARIOPORTON,
                                    C.FRETENEGOCIADOPORTON,
                                    C.IDSAFRA,
                                    C.IDAGENTE,
                                    C.PERCENTUALCOMISSAOAGENTE,
                                    C.OBSERVACAO,
                                    C.DATAENTREGA,

                                    P.DESCRICAO AS PRODUTO,
                                    '' AS  FORMULADOR,
                                    LE.DESCRICAO AS LOCALENTREGA,
                                    LD.DESCRICAO AS FILIALDISTRIBUICAO,
                                    TP.DESCRICAO AS TABELADEPRECO,
                                    EMBALAGEM,
                                    SA.DESCRICAO AS SAFRA,
                                    '' As AGENTE,
                                    CDP.IDCLASSEDEPRODUTO,
                                    CDP.DESCRICAO AS CLASSEDEPRODUTO
                                      
                               FROM COTACAOITEM C
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = C.IDPRODUTO)
                               INNER JOIN LOCAL LE ON LE.IDLOCAL = C.IDLOCALENTREGA
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = C.IDFILIALDISTRIBUICAO
                               INNER JOIN LOCAL LD ON LD.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = C.IDTABELADEPRECO
                               INNER JOIN SAFRA SA ON SA.IDSAFRA = C.IDSAFRA 

                              LEFT  JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = C.IDPRODUTO)
                              LEFT JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE C.IDFORMULADOR = @IDFORMULADOR AND C.IDFORMULADOR IS NOT NULL";

                // The value is bound under the same name and matched against the same column as in
                // the single lookup. For any formulator both methods select the same rows and
                // differ only in how many they keep.
                sql.ParamByName["IDFORMULADOR"] = IDFormulador;

                // For example, a formulator with two lines, whose first product has three
                // USUARIOPRODUTO rows and whose second has none, yields four entities here (3 +
                // 1). The single lookup keeps just one of them.
                return sql.Open<CotacaoFormulador>();
            }
        }

        /// <summary>
        /// Returns the lines of one quote that have a formulator. Lines of the quote whose
        /// IDFORMULADOR is null are left out by the IS NOT NULL filter. The join rules above still
        /// apply: a missing reference drops the line, and each USUARIOPRODUTO match repeats it.
        /// </summary>
        public List<CotacaoFormulador> GetCotacaoFormuladorPorCotacao(long IDCotacao)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The distribution branch name is the description of the LOCAL row that the FILIAL
                // row points to, reached through FIL.IDLOCAL. LOCAL is joined twice, as LE and LD,
                // so the delivery site and the branch's place each get their own description.
                sql.SQL = @"SELECT C.IDCOTACAOITEM,
                                    C.IDCOTACAO,
                                    C.TIPOITEM,
                                    C.IDPRODUTO,
                                    C.IDFORMULADOR,
                                    C.UNIDADEMEDIDAVENDA,
                                    C.IDLOCALENTREGA,
                                    C.IDFILIALDISTRIBUICAO,
                                    C.IDTABELADEPRECO,
                                    C.QUANTIDADE,
                                    C.VALORTABELA,
                                    C.VALORUNITARIO,
                                    C.VALORDESCONTO,
                                    C.PERCENTUALDESCONTO,
                                    C.VALORALVO,
                                    C.VALORTOTAL,
                                    C.VALORFINANCEIRO,
                                    C.PERCENTUALALVO,
                                    C.IDEMBALAGEM,
                                    C.DESCONTOEMBALAGEMPORTON,
                                    C.FRETEUNITARIOPORTON,
                                    C.FRETENEGOCIADOPORTON,
                                    C.IDSAFRA,
                                    C.IDAGENTE,
                                    C.PERCENTUALCOMISSAOAGENTE,
                                    C.OBSERVACAO,
                                    C.DATAENTREGA,
                                    P.DESCRICAO AS PRODUTO,
                                    '' AS  FORMULADOR,
                                    LE.DESCRICAO AS LOCALENTREGA,
                                    LD.DESCRICAO AS FILIALDISTRIBUICAO,
                                    TP.DESCRICAO AS TABELADEPRECO,
                                    EMBALAGEM,
                                    SA.DESCRICAO AS SAFRA,
                                    '' As AGENTE,
                                    CDP.IDCLASSEDEPRODUTO,
                                    CDP.DESCRICAO AS CLASSEDEPRODUTO
                                      
                               FROM COTACAOITEM C
                               INNER JOIN PRODUTO P ON (P.IDPRODUTO = C.IDPRODUTO)
                               INNER JOIN LOCAL LE ON LE.IDLOCAL = C.IDLOCALENTREGA
                               INNER JOIN FILIAL FIL ON FIL.IDFILIAL = C.IDFILIALDISTRIBUICAO
                               INNER JOIN LOCAL LD ON LD.IDLOCAL = FIL.IDLOCAL
                               INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = C.IDTABELADEPRECO
                               INNER JOIN SAFRA SA ON SA.IDSAFRA = C.IDSAFRA 

                              LEFT  JOIN USUARIOPRODUTO UP ON (UP.IDPRODUTO = C.IDPRODUTO)
                              LEFT JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                              WHERE C.IDCOTACAO = @IDCOTACAO AND C.IDFORMULADOR IS NOT NULL";

                // The filter is on the quote rather than the formulator, so the result can mix
                // lines of several formulators, and with no ORDER BY they are not grouped.
                sql.ParamByName["IDCOTACAO"] = IDCotacao;

                // A quote with no formulator lines, or whose lines all miss one of the
                // inner-joined references, gives no entities rather than an error.
                return sql.Open<CotacaoFormulador>();
            }
        }

        /// <summary>
        /// Chooses between insert and update by whether a lookup by formulator returns null. The
        /// lookup is keyed by formulator, not by line id. IDFormulador must hold a value, because
        /// .Value on an empty nullable throws InvalidOperationException.
        /// </summary>
        public bool Salvar(CotacaoFormulador CotacaoFormulador)
        {
            // The lookup and the write that follows both use this DAO's TransactionDB. The lookup
            // runs the full joined query and maps every row, and its result is used only for this
            // null test.
            if (GetCotacaoFormuladorPorFormulador(CotacaoFormulador.IDFormulador.Value) == null)
            {
                // The bool from Inserir is passed through unchanged, so Salvar reports false
                // whenever the insert affects a row count other than one.
                return Inserir(CotacaoFormulador);
            }
            else
            {
                // Atualizar matches on IDCOTACAOITEM, not on formulator. The row changed is the
                // one whose line id the entity carries, whatever formulator the lookup was run
                // for.
                return Atualizar(CotacaoFormulador);
            }
        }

        /// <summary>
        /// Adds one line. Returns true only when exactly one row was written.
        /// </summary>
        public bool Inserir(CotacaoFormulador CotacaoFormulador)
        {
            // This opens a query object separate from the one Salvar used for its lookup.
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // Columns and VALUES pair up by position, 27 of each. DATAENTREGA comes before
                // OBSERVACAO here, the reverse of the SELECT order, which matters only if these
                // lists are edited.
                sql.SQL = @"INSERT 
                               INTO COTACAOITEM (IDCOTACAOITEM, 
                                                 IDCOTACAO, 
                                                 TIPOITEM, 
                                                 IDPRODUTO, 
                                                 IDFORMULADOR, 
                                                 UNIDADEMEDIDAVENDA, 
                                                 IDLOCALENTREGA, 
                                                 IDFILIALDISTRIBUICAO, 
                                                 IDTABELADEPRECO, 
                                                 QUANTIDADE, 
                                                 VALORTABELA, 
                                                 VALORUNITARIO, 
                                                 VALORDESCONTO, 
                                                 PERCENTUALDESCONTO, 
                                                 VALORALVO, 
                                                 VALORTOTAL, 
                                                 VALORFINANCEIRO, 
                                                 PERCENTUALALVO, 
                                                 IDEMBALAGEM, 
                                                 DESCONTOEMBALAGEMPORTON, 
                                                 FRETEUNITARIOPORTON, 
                                                 FRETENEGOCIADOPORTON, 
                                                 IDSAFRA, 
                                                 IDAGENTE, 
                                                 PERCENTUALCOMISSAOAGENTE, 
                                                 DATAENTREGA, 
                                                 OBSERVACAO)
                             VALUES (@IDCOTACAOITEM,
                                     @IDCOTACAO,
                                     @TIPOITEM,
                                     @IDPRODUTO,
                                     @IDFORMULADOR,
                                     @UNIDADEMEDIDAVENDA,
                                     @IDLOCALENTREGA,
                                     @IDFILIALDISTRIBUICAO,
                                     @IDTABELADEPRECO,
                                     @QUANTIDADE,
                                     @VALORTABELA,
                                     @VALORUNITARIO,
                                     @VALORDESCONTO,
                                     @PERCENTUALDESCONTO,
                                     @VALORALVO,
                                     @VALORTOTAL,
                                     @VALORFINANCEIRO,
                                     @PERCENTUALALVO,
                                     @IDEMBALAGEM,
                                     @DESCONTOEMBALAGEMPORTON,
                                     @FRETEUNITARIOPORTON,
                                     @FRETENEGOCIADOPORTON,
                                     @IDSAFRA,
                                     @IDAGENTE,
                                     @PERCENTUALCOMISSAOAGENTE,
                                     @DATAENTREGA,
                                     @OBSERVACAO)";

                // Several entity properties map to columns with a different name:
                // IDLocalFaturamento to IDLOCALENTREGA, DescontoAlvo to PERCENTUALDESCONTO,
                // ValorPrecoAlvo to VALORALVO, Total to VALORTOTAL, Desconto to
                // DESCONTOEMBALAGEMPORTON, ValorUnitarioFreteNegociado to FRETEUNITARIOPORTON and
                // DataPrevisaoEntrega to DATAENTREGA.
                sql.ParamByName["IDCOTACAO"] = CotacaoFormulador.IDCotacao;
                // IDPRODUTO must name an existing PRODUTO row for this line to show up in the
                // joined reads, because they join PRODUTO with INNER JOIN.
                sql.ParamByName["IDPRODUTO"] = CotacaoFormulador.IDProduto;
                // The nullable is bound as it is, not through .Value. A line stored with a null
                // formulator would be skipped by every read in this class because of their IS NOT
                // NULL filters.
                sql.ParamByName["IDFORMULADOR"] = CotacaoFormulador.IDFormulador;
                sql.ParamByName["IDLOCALENTREGA"] = CotacaoFormulador.IDLocalFaturamento;
                // The same inner-join rule applies to TABELADEPRECO: a price table id with no
                // matching row hides the line from the joined reads, though not from the
                // unfiltered list.
                sql.ParamByName["IDTABELADEPRECO"] = CotacaoFormulador.IDTabelaPreco;
                // Quantidade, the prices and VALORTOTAL are each bound from their own property.
                // Nothing in this method computes one from another, so the caller must keep them
                // consistent.
                sql.ParamByName["QUANTIDADE"] = CotacaoFormulador.Quantidade;
                sql.ParamByName["VALORTABELA"] = CotacaoFormulador.ValorTabela;
                sql.ParamByName["VALORUNITARIO"] = CotacaoFormulador.ValorUnitario;
                sql.ParamByName["VALORDESCONTO"] = CotacaoFormulador.ValorDesconto;
                // PERCENTUALDESCONTO takes DescontoAlvo while VALORDESCONTO takes ValorDesconto.
                // The percentage and the amount come from separate properties and neither is
                // derived from the other here.
                sql.ParamByName["PERCENTUALDESCONTO"] = CotacaoFormulador.DescontoAlvo;
                sql.ParamByName["VALORALVO"] = CotacaoFormulador.ValorPrecoAlvo;
                sql.ParamByName["VALORTOTAL"] = CotacaoFormulador.Total;               
                sql.ParamByName["IDEMBALAGEM"] = CotacaoFormulador.IDEmbalagem;
                // Desconto is stored as given. No per-ton conversion is applied in this method.
                sql.ParamByName["DESCONTOEMBALAGEMPORTON"] = CotacaoFormulador.Desconto;
                // ValorUnitarioFreteNegociado goes into FRETEUNITARIOPORTON, not into
                // FRETENEGOCIADOPORTON, even though both freight columns are in the column list.
                sql.ParamByName["FRETEUNITARIOPORTON"] = CotacaoFormulador.ValorUnitarioFreteNegociado;
                // IDSAFRA must match a SAFRA row, or the joined reads drop the line through their
                // INNER JOIN on SAFRA.
                sql.ParamByName["IDSAFRA"] = CotacaoFormulador.IDSafra;
                sql.ParamByName["IDAGENTE"] = CotacaoFormulador.IDAgente;
                sql.ParamByName["DATAENTREGA"] = CotacaoFormulador.DataPrevisaoEntrega;
                // Observacao is the last value bound, matching its place at the end of the VALUES
                // list.
                sql.ParamByName["OBSERVACAO"] = CotacaoFormulador.Observacao;

                // Any affected-row count other than one, including zero, is reported as false.
                return (sql.ExecSQL() == 1);
            }
        }

        /// <summary>
        /// Overwrites every listed column of the line whose IDCOTACAOITEM matches.
        /// </summary>
        public bool Atualizar(CotacaoFormulador CotacaoFormulador)
        {
            // This opens a new query object on the same TransactionDB, so an update made through
            // Salvar runs in the transaction of the lookup before it.
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // IDCOTACAOITEM appears only in the WHERE clause, so an update never changes a
                // line's id. Every SET column takes the entity's current value, with no partial
                // update. A caller changing one field must load the whole line first or the other
                // columns are overwritten.
                sql.SQL = @"UPDATE COTACAOITEM 
                                SET IDCOTACAO = @IDCOTACAO,
                                    TIPOITEM = @TIPOITEM,
                                    IDPRODUTO = @IDPRODUTO,
                                    IDFORMULADOR = @IDFORMULADOR,
                                    UNIDADEMEDIDAVENDA = @UNIDADEMEDIDAVENDA,
                                    IDLOCALENTREGA = @IDLOCALENTREGA,
                                    IDFILIALDISTRIBUICAO = @IDFILIALDISTRIBUICAO,
                                    IDTABELADEPRECO = @IDTABELADEPRECO,
                                    QUANTIDADE = @QUANTIDADE,
                                    VALORTABELA = @VALORTABELA,
                                    VALORUNITARIO = @VALORUNITARIO,
                                    VALORDESCONTO = @VALORDESCONTO,
                                    PERCENTUALDESCONTO = @PERCENTUALDESCONTO,
                                    VALORALVO = @VALORALVO,
                                    VALORTOTAL = @VALORTOTAL,
                                    VALORFINANCEIRO = @VALORFINANCEIRO,
                                    PERCENTUALALVO = @PERCENTUALALVO,
                                    IDEMBALAGEM = @IDEMBALAGEM,
                                    DESCONTOEMBALAGEMPORTON = @DESCONTOEMBALAGEMPORTON,
                                    FRETEUNITARIOPORTON = @FRETEUNITARIOPORTON,
                                    FRETENEGOCIADOPORTON = @FRETENEGOCIADOPORTON,
                                    IDSAFRA = @IDSAFRA,
                                    IDAGENTE = @IDAGENTE,
                                    PERCENTUALCOMISSAOAGENTE = @PERCENTUALCOMISSAOAGENTE,
                                    DATAENTREGA = @DATAENTREGA,
                                    OBSERVACAO = @OBSERVACAO
                              WHERE IDCOTACAOITEM = @IDCOTACAOITEM";
         
                // Uses the same property-to-column pairs as Inserir. A change to one pair has to
                // be made in both methods, or insert and update will store different fields in the
                // same column.
                sql.ParamByName["IDCOTACAO"] = CotacaoFormulador.IDCotacao;
                // Changing IDPRODUTO also changes which USUARIOPRODUTO rows the joined reads
                // repeat this line for.
                sql.ParamByName["IDPRODUTO"] = CotacaoFormulador.IDProduto;
                // Because IDFORMULADOR is in the SET list, an update can move a line to another
                // formulator. With a null value it moves the line out of everything this class
                // reads, although Excluir can still remove it by line id.
                sql.ParamByName["IDFORMULADOR"] = CotacaoFormulador.IDFormulador;
                // This is the same IDLocalFaturamento-to-IDLOCALENTREGA pairing as in Inserir. The
                // joined reads then show that LOCAL row's description as LOCALENTREGA.
                sql.ParamByName["IDLOCALENTREGA"] = CotacaoFormulador.IDLocalFaturamento;
                sql.ParamByName["IDTABELADEPRECO"] = CotacaoFormulador.IDTabelaPreco;
                sql.ParamByName["QUANTIDADE"] = CotacaoFormulador.Quantidade;
                sql.ParamByName["VALORTABELA"] = CotacaoFormulador.ValorTabela;
                sql.ParamByName["VALORUNITARIO"] = CotacaoFormulador.ValorUnitario;
                sql.ParamByName["VALORDESCONTO"] = CotacaoFormulador.ValorDesconto;
                // PERCENTUALDESCONTO and VALORDESCONTO are again set from separate properties, so
                // updating one without the other leaves them out of step.
                sql.ParamByName["PERCENTUALDESCONTO"] = CotacaoFormulador.DescontoAlvo;
                sql.ParamByName["VALORALVO"] = CotacaoFormulador.ValorPrecoAlvo;
                sql.ParamByName["VALORTOTAL"] = CotacaoFormulador.Total;
                sql.ParamByName["IDEMBALAGEM"] = CotacaoFormulador.IDEmbalagem;
                // Desconto replaces the stored DESCONTOEMBALAGEMPORTON value outright. No
                // adjustment is made against the value already in the row.
                sql.ParamByName["DESCONTOEMBALAGEMPORTON"] = CotacaoFormulador.Desconto;
                sql.ParamByName["FRETEUNITARIOPORTON"] = CotacaoFormulador.ValorUnitarioFreteNegociado;
                sql.ParamByName["IDSAFRA"] = CotacaoFormulador.IDSafra;
                sql.ParamByName["IDAGENTE"] = CotacaoFormulador.IDAgente;
                // DATAENTREGA is overwritten on every update, unlike the image DAO, whose UPDATE
                // leaves its registration time alone.
                sql.ParamByName["DATAENTREGA"] = CotacaoFormulador.DataPrevisaoEntrega;
                // Observacao is overwritten as well, so a null or empty note from the entity
                // replaces whatever note the row held.
                sql.ParamByName["OBSERVACAO"] = CotacaoFormulador.Observacao;

                // Returns false when no row has that IDCOTACAOITEM.
                return (sql.ExecSQL() == 1);
            }
        }

        /// <summary>
        /// Removes a single line by its line id. Returns false when no row matched.
        /// </summary>
        public bool Excluir(long IDCotacaoItem)
        {
            using (var sql = Contexto.Util.SQLQueryNewInstance(TransactionDB, true))
            {
                // The delete is keyed by line id alone and ignores IDFORMULADOR. It can remove any
                // COTACAOITEM line, including one without a formulator that no read in this class
                // would return.
                sql.SQL = @"DELETE FROM COTACAOITEM WHERE IDCOTACAOITEM = @IDCOTACAOITEM";

                // A long always holds a value, so the statement always runs. An id that matches
                // nothing simply deletes no row.
                sql.ParamByName["IDCOTACAOITEM"] = IDCotacaoItem;

                // A count of zero gives false. From the result alone a caller can't tell whether
                // the line never existed or had already been removed in the same transaction.
                return (sql.ExecSQL() == 1);
            }
        }
    }
}
