/*
 * Reads and writes quotes (COTACAO) and their related data. It saves quote headers by insert or
 * update, lists the current user's quotes with their item counts and totals, and finds price-table
 * entries for a product with the payment-condition correction applied. It also reads quote
 * statuses, writes and reads status history, and stamps a change date. Most methods pass
 * positional ? placeholders to the inherited Execute and Select, so the values must line up in
 * order. FindTabelaPreco instead builds its SQL by formatting and text replacement. New ids come
 * from getNextID on DralaTra, keyed by table name. The current user, branch and time come from
 * MobileContext and Contexto. Salvar on its insert path and SalvarHistoricoCotacao write the new
 * id back onto the object passed in, so callers can use it afterwards.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using System;
using System.Collections.Generic;
using com.pelnedex.crm.utils;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using com.pelnedex.crm.domain.tabelapreco;
using System.Linq;
using CRM_Mobile.Domain.com.pelnedex.cm.domain.cotacao;

/*
 * COTACAO
 */
namespace com.pelnedex.crm.arquitetura.repository.cotacao
{
    /// <summary>
    /// Repository for the COTACAO tables; every read and write goes through the Execute and Select
    /// helpers of Repository, using the lazily created shared instance below.
    /// </summary>
    public class CotacaoRepository : Repository
    {
        #region Singleton
        /// <summary>
        /// Holds the instance that Instance hands out. It stays null until the first read, and
        /// nothing else assigns it, so every later read returns that same object.
        /// </summary>
        private static CotacaoRepository _Instance;
        public static CotacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new CotacaoRepository();
                }
                return _Instance;
            }
        }
        #endregion Singleton

        /// <summary>
        /// Inserts when Idcotacao is -1 and updates otherwise. Returns true only when exactly one
        /// row was affected, so an update for an id that is not in COTACAO returns false.
        /// </summary>
        public bool Salvar(Cotacao cotacao)
        {
            // Positional values for the ? placeholders. The statement chosen below decides which
            // extra values go at the front or the end of this list.
            List<object> values = new List<object>();
            string sqlscript = string.Empty;

            // Starts as an update. Only the Idcotacao == -1 sentinel switches it to insert, so any
            // other id, including 0, is treated as an existing row.
            DCTipoOperacao pTipoOperacao = DCTipoOperacao.DCUpdate;

            #region DadosComuns
            // The new id is written onto the caller's object before the INSERT runs, so the object
            // keeps it whatever Execute returns.
            if (cotacao.Idcotacao == -1)
            {
                // getNextID is asked with the table name, so COTACAO ids are drawn separately from
                // the COTACAOSTATUSHISTORICO ids used by SalvarHistoricoCotacao.
                cotacao.Idcotacao = DralaTra.getInstance().getNextID("COTACAO");
                values.Add(cotacao.Idcotacao);
                pTipoOperacao = DCTipoOperacao.DCInsert;
            }

            // The shared values are added in the order both statements expect. Moving one shifts
            // every later placeholder.
            values.Add(cotacao.Status);
            values.Add(cotacao.Idlocalfaturamento);
            values.Add(cotacao.Idtiponegociacao);
            values.Add(cotacao.Idfilialdistribuicao);
            values.Add(cotacao.Idcondicaodepagamento);
            values.Add(cotacao.Idsafra);
            values.Add(cotacao.Idembalagem);
            values.Add(cotacao.Dataentrega);
            values.Add(cotacao.Tipofrete);
            values.Add(cotacao.Datavalidadecotacao);
            values.Add(cotacao.Datavalidadepedido);
            values.Add(cotacao.Moeda);
            // Stored as 1 or 0. Any value other than true becomes 0, so a null here, if the
            // property is nullable, is saved as 0 and not as null.
            values.Add(cotacao.Agricola == true ? 1 : 0);
            values.Add(cotacao.Observacao);
            // The same slot becomes DATACADASTRO on insert and DATAEDICAO on update, because the
            // two column lists differ only around it.
            values.Add(Contexto.Instance.DataHoraAtual);
            // Same 1 or 0 conversion as Agricola. GetCotacoes reads the column back through
            // COALESCE(…, 0), so both a missing value and false come back as not finalised.
            values.Add(cotacao.Finalizado == true ? 1 : 0);
            #endregion DadosComuns

            // pTipoOperacao is only ever set to DCUpdate or DCInsert above, so one of these two
            // cases always runs and sets sqlscript.
            switch (pTipoOperacao)
            {
                case DCTipoOperacao.DCInsert:

                    // Putting Idatendimento at index 0 shifts Idcotacao to the second position.
                    // The timestamp appended next fills the trailing DATAEDICAO, giving 19 values
                    // for 19 placeholders.
                    values.Insert(0, cotacao.Idatendimento);
                    values.Add(Contexto.Instance.DataHoraAtual);

                    sqlscript = @"INSERT INTO COTACAO (
                                   IDATENDIMENTO,
                                   IDCOTACAO,
                                   IDSTATUSCOTACAO,
                                   IDLOCALFATURAMENTO,
                                   IDTIPONEGOCIACAO,
                                   IDFILIALDISTRIBUICAO,
                                   IDCONDICAODEPAGAMENTO,
                                   IDSAFRA,
                                   IDEMBALAGEM,
                                   DATAENTREGA,
                                   TIPOFRETE,
                                   DATAVALIDADECOTACAO,
                                   DATAVALIDADEPEDIDO,
                                   MOEDA,
                                   AGRICOLA,
                                   OBSERVACAO,
                                   DATACADASTRO,
                                   FINALIZADO,
                                   DATAEDICAO
                                  
                            )
                            VALUES (
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?,
                                   ?
                            )";
                    break;

                // The UPDATE does not touch IDATENDIMENTO or DATACADASTRO. After the insert, a
                // quote's atendimento link and creation time stay as first written, whatever the
                // object later holds.
                case DCTipoOperacao.DCUpdate:

                    // Idcotacao was not added to the list on this path, so it goes last to bind
                    // the WHERE, giving 17 values for 17 placeholders.
                    values.Add(cotacao.Idcotacao);

                    sqlscript = @"UPDATE COTACAO SET
                                   IDSTATUSCOTACAO = ?,
                                   IDLOCALFATURAMENTO = ?,
                                   IDTIPONEGOCIACAO = ?,
                                   IDFILIALDISTRIBUICAO = ?,
                                   IDCONDICAODEPAGAMENTO = ?,
                                   IDSAFRA = ?,
                                   IDEMBALAGEM = ?,
                                   DATAENTREGA = ?,
                                   TIPOFRETE = ?,
                                   DATAVALIDADECOTACAO = ?,
                                   DATAVALIDADEPEDIDO = ?,
                                   MOEDA = ?,
                                   AGRICOLA = ?,
                                   OBSERVACAO = ?,
                                   DATAEDICAO = ?,
                                   FINALIZADO = ?
                             WHERE IDCOTACAO = ?";
                    break;
            }
            // An insert that reports no affected row also returns false, yet cotacao already
            // carries the id drawn above. Calling Salvar again with the same object therefore
            // takes the update path.
            return (Execute(sqlscript, values, true) == 1);
        }

        /// <summary>
        /// Lists the current user's quotes, newest first. The partner and date filters are optional
        /// and are added only when not null.
        /// </summary>
        public List<Cotacao> GetCotacoes(long? idParceiro, DateTime? data)
        {
            // Values must stay in placeholder order: user, then partner if given, then date if
            // given.
            List<object> values = new List<object>() { MobileContext.Instance.getIdUsuario() };
            
            if (idParceiro != null)
            {
                values.Add(idParceiro.Value);
            }

            // Both sides go through DATE(), so only the calendar day is compared. For example, a
            // value of 10:30 on some day matches a quote created at 08:00 that same day.
            if (data != null)
            {
                values.Add(data.Value);
            }

            // STATUS and STATUSANTERIOR come from the same column, so a loaded quote starts with
            // equal current and previous status. The INNER JOIN on the item totals leaves out any
            // quote with no rows in COTACAOITEM.
            string sqlscript = @"SELECT COT.IDCOTACAO AS IDCOTACAO,
                                             COT.IDSTATUSCOTACAO AS STATUS,
                                             COT.IDSTATUSCOTACAO AS STATUSANTERIOR,
                                             ATD.IDATENDIMENTO AS IDATENDIMENTO,
                                             COT.IDLOCALFATURAMENTO AS IDLOCALFATURAMENTO,
                                             COT.IDTIPONEGOCIACAO AS IDTIPONEGOCIACAO,
                                             COT.IDFILIALDISTRIBUICAO AS IDFILIALDISTRIBUICAO,
                                             COT.IDCONDICAODEPAGAMENTO AS IDCONDICAODEPAGAMENTO,
                                             COT.IDSAFRA AS IDSAFRA,
                                             COT.IDEMBALAGEM AS IDEMBALAGEM,
                                             COT.DATAENTREGA AS DATAENTREGA,
                                             COT.TIPOFRETE AS TIPOFRETE,
                                             COT.DATAVALIDADECOTACAO AS DATAVALIDADECOTACAO,
                                             COT.DATAVALIDADEPEDIDO AS DATAVALIDADEPEDIDO,
                                             COT.MOEDA AS MOEDA,
                                             COT.AGRICOLA AS AGRICOLA,
                                             COT.OBSERVACAO AS OBSERVACAO,
                                             COT.DATACADASTRO AS DATACADASTRO,
                                             
                                             ATD.IDTIPODEATENDIMENTO AS IDTIPODEATENDIMENTO,
                                             ATD.IDPARCEIRO AS IDPARCEIRO,
                                             PAR.NOME AS PARCEIRO,
                                             TOT.QTDEITENS AS QTDEITENS,
                                             TOT.TOTALCOTACAO AS TOTALCOTACAO,
                                             COALESCE(COT.FINALIZADO, 0) AS FINALIZADO
                                             
                                        FROM COTACAO COT
                                       INNER JOIN ATENDIMENTO ATD ON ATD.IDATENDIMENTO = COT.IDATENDIMENTO
                                       INNER JOIN (
                                                    SELECT IDCOTACAO,
                                                        COUNT(1) AS QTDEITENS,
                                                        SUM(VALORTOTAL) AS TOTALCOTACAO
                                                    FROM COTACAOITEM
                                                    GROUP BY 1
                                                  ) TOT ON TOT.IDCOTACAO = COT.IDCOTACAO
                                       INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = ATD.IDPARCEIRO
                                      
                                       WHERE ATD.IDUSUARIO = ?
                                         " + (idParceiro != null ? " AND ATD.IDPARCEIRO = ?" : "") + @"
                                         " + (data != null ? " AND DATE(COT.DATACADASTRO) =  DATE(?)" : "") + @"
                                       ORDER BY COT.DATACADASTRO DESC";

            // Within the TOT subquery, GROUP BY 1 groups by its first column, IDCOTACAO, giving
            // one count and sum per quote. FINALIZADO is coalesced to 0, so a null column reads as
            // not finalised.
            return Select<Cotacao>(sqlscript, values.ToArray(), string.Empty);
        }

        /*
         * Pesquisar Tabela Preco
         */
        public List<TabelaDePreco> FindTabelaPreco(long? idClasseProduto, long idProduto,
            long idlocalEntrega, long idFilialCentroDistribuicao, long idCondicaoPagamento,
            long? idUnidadeFederativa)
        {

            // Extra filters are built as raw SQL text and placed at {1}, with the product id at
            // {0}. Because string.Format parses the query, any literal brace added to it must be
            // doubled. The class id is concatenated as a number, so it needs no quoting.
            string where = "";

            // With no class the class filter is dropped. The INNER JOIN on PRODUTOCLASSE still
            // keeps only products that have at least one class row.
            if (idClasseProduto != null)
            {
                where += " AND PC.IDCLASSEDEPRODUTO = " + idClasseProduto.Value;
            }

            // The *1.0 makes the correction real division, so an integer percentage is not
            // truncated. For example, 5 gives 105/100 = 1.05, and a price of 200 becomes 210. A
            // null percentage counts as 0.
            string sql = string.Format(
                @"SELECT DISTINCT  TP.IDTABELADEPRECO AS IDTABELADEPRECO,
                                ITP.IDITEMTABELADEPRECO AS IDITEMTABELADEPRECO,
                                TP.DESCRICAO AS DESCRICAO,
                                PRECO * ((100+COALESCE(CDP.PERCENTUALCORRECAO*1.0, 0))/100) AS PRECO,
                                DESCONTOMAXIMO AS DESCONTOMAXIMO,
                                PRECOMAXIMO * ((100+COALESCE(CDP.PERCENTUALCORRECAO*1.0, 0))/100) AS PRECOMAXIMO,
                                PRECOMINIMO * ((100+COALESCE(CDP.PERCENTUALCORRECAO*1.0, 0))/100) AS PRECOMINIMO,
                                TP.CODIGO AS CODIGO,
                                PRODUTO.DESCRICAO AS PRODUTO_DESCRICAO,
                                PRODUTO.IDPRODUTO AS IDPRODUTO,
                                PRODUTO.IDPRODUTOSUPERIOR AS IDPRODUTOSUPERIOR,
                                PS.DESCRICAO AS PRODUTO_SUPERIOR_DESCRICAO,
                                CTV.IDUSUARIO AS IDUSUARIO,
                                CTP.IDTABELACOMISSAO
                                 FROM ITEMTABELADEPRECO ITP                                   
                                  INNER JOIN PRODUTO ON ITP.IDPRODUTO = PRODUTO.IDPRODUTO
                                  INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                                  INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                                  INNER JOIN TABELADEPRECO TP USING(IDTABELADEPRECO)
                                  JOIN UNIDADEFEDERATIVATABELADEPRECO UF USING (IDTABELADEPRECO)
	                              JOIN FILIALTABELADEPRECO FI USING (IDTABELADEPRECO)
                                  INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = PRODUTO.IDPRODUTO
                                   LEFT JOIN CONDICAOTABELAPRECOUSUARIO CTV USING(IDCONDICAOTABELAPRECO)
                                   LEFT JOIN CONDICAOTABELAPRECOREGIAO CTR USING(IDCONDICAOTABELAPRECO )
                                   LEFT JOIN USUARIOREGIAO VR ON VR.IDREGIAO = CTR.IDREGIAO 
                                   LEFT JOIN CONDICAOTABELAPRECOFILIAL CTF ON CTF.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO
                                   LEFT JOIN CONDICAOTABELAPRECOLOCAL CTL ON CTL.IDCONDICAOTABELAPRECO = CTP.IDCONDICAOTABELAPRECO
                                   LEFT JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                   LEFT JOIN PRODUTO PS ON (PS.IDPRODUTO = PRODUTO.IDPRODUTOSUPERIOR)
                                   WHERE CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                                    AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                                    AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))
                                    AND CTP.IDCONDICAODEPAGAMENTO = @IDCONDICAODEPAGAMENTO
                                    AND PRODUTO.IDPRODUTO = {0}
                                    {1}
                                    AND UF.IDUNIDADEFEDERATIVA = @IDUNIDADEFEDERATIVA
	                                AND FI.IDFILIAL = @IDFILIAL
                                    AND (
                                             (CTV.IDUSUARIO = @IDUSUARIO AND
                                               CURRENT_DATE BETWEEN DATE(CTV.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTV.DATAFIMVIGENCIA, CURRENT_DATE))
                                             )
                                             OR
                                             (
                                               ((DATE(CTR.DATAINICIOVIGENCIA) <= CURRENT_DATE AND
                                                 (DATE(CTR.DATAFIMVIGENCIA) >= CURRENT_DATE OR CTR.DATAFIMVIGENCIA IS NULL)) ) AND
                                               (VR.IDUSUARIO = @IDUSUARIO AND
                                                DATE(VR.DATAINICIOVIGENCIA) <= CURRENT_DATE AND
                                                (DATE(VR.DATAFIMVIGENCIA) >= CURRENT_DATE OR VR.DATAFIMVIGENCIA IS NULL))
                                              )
                                             OR
                                             (CTF.IDFILIAL = @IDFILIAL AND
                                              DATE(CTF.DATAINICIOVIGENCIA) <= CURRENT_DATE AND
                                              (DATE(CTF.DATAFIMVIGENCIA) >= CURRENT_DATE OR CTF.DATAFIMVIGENCIA IS NULL)
                                             )
                                             OR
                                             (UL.IDUSUARIO = @IDUSUARIO AND
                                               CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                             )
                                        )"
                , idProduto, where);
            
            // The @ markers are filled by text replacement rather than bound parameters, which is
            // why Select receives null for the values.
            sql = sql.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());
            // String.Replace swaps every occurrence of a marker: @IDUSUARIO appears three times
            // and @IDFILIAL twice. None of the four markers is a prefix of another, so the order
            // of these replacements doesn't matter. A new marker that starts with an existing one
            // would be partly overwritten.
            sql = sql.Replace("@IDFILIAL", MobileContext.Instance.getIdFilial().ToString());
            sql = sql.Replace("@IDCONDICAODEPAGAMENTO", idCondicaoPagamento.ToString());
            // With no state given, the marker becomes the column itself, so the test reads
            // UF.IDUNIDADEFEDERATIVA = UF.IDUNIDADEFEDERATIVA. That holds for any non-null value,
            // which drops the state filter. The JOIN still needs at least one state row for the
            // price table.
            sql = sql.Replace("@IDUNIDADEFEDERATIVA", idUnidadeFederativa != null ? idUnidadeFederativa.Value.ToString() : "UF.IDUNIDADEFEDERATIVA");
            // A row passes when any one of four grants is in force: a direct user grant, a region
            // the user belongs to, the user's branch, or a local the user belongs to. The LEFT
            // JOINs can repeat a price item. DISTINCT removes identical rows only, so rows that
            // differ in IDUSUARIO still come back separately.
            return Select<TabelaDePreco>(sql, null, "");
        }

        /// <summary>
        /// Reads every row of STATUSCOTACAO with no WHERE or ORDER BY, so the list order is
        /// whatever the database returns.
        /// </summary>
        public List<CotacaoStatus> GetListCotacaoStatus()
        {
            string sql =
                 "SELECT IDSTATUSCOTACAO, " +
                 "CODIGO, " +
                 "SIGLA, " +
                 "DESCRICAO FROM STATUSCOTACAO";
            
            return Select<CotacaoStatus>(sql, null, "");
        }

        /// <summary>
        /// Always inserts a new history row. Its id is drawn from the sequence first and set on the
        /// passed object, and the time and user are taken from the current context.
        /// </summary>
        public bool SalvarHistoricoCotacao(CotacaoStatusHistorico itemHistorico)
        {
            itemHistorico.IdCotacaoStatusHistorico = DralaTra.getInstance().getNextID("COTACAOSTATUSHISTORICO");

            // Values follow the column order of the INSERT below: new id, quote, previous status,
            // new status, time, user.
            List<object> values = new List<object>();
            values.Add(itemHistorico.IdCotacaoStatusHistorico);
            values.Add(itemHistorico.IdCotacao);
            values.Add(itemHistorico.IdStatusCotacaoAnterior);
            values.Add(itemHistorico.IdStatusCotacaoNovo);
            values.Add(Contexto.Instance.DataHoraAtual);
            values.Add(MobileContext.Instance.getIdUsuario());

            string sql = @"INSERT INTO COTACAOSTATUSHISTORICO 
                            (IDCOTACAOSTATUSHISTORICO, 
                             IDCOTACAO, 
                             IDSTATUSCOTACAOANTERIOR,
                             IDSTATUSCOTACAONOVO, 
                             DATAHORA, 
                             IDUSUARIO) 
                            VALUES(?, ?, ?, ?, ?, ?)";

            // True only when exactly one row was inserted. The id set above stays on itemHistorico
            // even when this returns false.
            return Execute(sql, values, true) == 1;
        }

        /*  Select para busca historico atual  */
        public CotacaoStatusHistorico GetCotacaoItemStatusHistorico(long IdCotacao)
        {
            // Both status fields are read from IDSTATUSCOTACAONOVO, so the returned object holds
            // the latest new status as both previous and new. When two rows share the newest
            // DATAHORA, LIMIT 1 returns either one.
            string sql = @"SELECT C.IDCOTACAOSTATUSHISTORICO as IDCOTACAOSTATUSHISTORICO,
                                    C.IDCOTACAO as IDCOTACAO,
                                    C.IDSTATUSCOTACAONOVO as IDSTATUSCOTACAOANTERIOR,
                                    C.IDSTATUSCOTACAONOVO as IDSTATUSCOTACAONOVO,
                                    C.DATAHORA as DATAHORA ,
                                    C.IDUSUARIO as IDUSUARIO
                               FROM COTACAOSTATUSHISTORICO C 
                              WHERE C.IDCOTACAO = ?
                              ORDER BY C.DATAHORA DESC
                              LIMIT 1";

            // Returns null when the quote has no history rows.
            return Select<CotacaoStatusHistorico>(sql, new object[] { IdCotacao }, "").FirstOrDefault();
        }

        /// <summary>
        /// Stores only the date part of the current time, so every change on one day writes the
        /// same value. The affected row count is discarded.
        /// </summary>
        public void UpdateDataAlteracao(long idCotacao)
        {
            string sql = "UPDATE COTACAO SET DATAALTERACAO = ? WHERE IDCOTACAO = ?";
            // .Date keeps the day and zeroes the time, so a change at 14:35 is stored as midnight
            // of that day. An id not found in COTACAO updates nothing and gives no signal to the
            // caller.
            Execute(sql, new object[] { Contexto.Instance.DataHoraAtual.Date, idCotacao }, true);
        }
    }
}
