/*
 * Loads and stores the record of why an opportunity did not close: one row of
 * OPORTUNIDADEMOTIVONAOFECHAMENTO, plus the readable description of each entry it points to. The
 * three read methods send the same column list and the same joins, and differ only in the WHERE
 * clause. One reads a row by its own ID, one reads the first row of one opportunity, and one reads
 * all rows of a set of opportunities. Each read opens its own query object on the DAO's
 * TransactionDB and disposes it once the result is back. Saving and deleting add no logic of their
 * own and hand the entity or ID to the base class's SaveChanges, SaveChangesAsync and Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.DAO.interfaces;
using CRM.Entidades.entidades;

namespace CRM.DAO.dao
{
    /// <summary>
    /// Binds AbstractDAO to OportunidadeMotivoNaoFechamento, so the inherited SaveChanges,
    /// SaveChangesAsync and Remove are typed to that entity.
    /// </summary>
    public class OportunidadeMotivoNaoFechamentoDAO : AbstractDAO<OportunidadeMotivoNaoFechamento>
    {
        /// <summary>
        /// Both arguments are optional and go to the base constructor unchanged; when TransactionDB
        /// is left out, SQLQueryNewInstance receives null in every read below.
        /// </summary>
        public OportunidadeMotivoNaoFechamentoDAO(ITransactionDB TransactionDB = null, DralaTraController Controller = null) : base(TransactionDB, Controller) { }

        /// <summary>
        /// Returns the row whose IDOPORTUNIDADEMOTIVONAOFECHAMENTO equals ID, through
        /// OpenFirstOrDefault, which yields at most one entity even if the query matched more.
        /// </summary>
        public OportunidadeMotivoNaoFechamento Get(long ID)
        {
            // The using block disposes the query object when the method leaves it, including
            // through the return inside the block.
            using (ISQLQuery ctx = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // The INNER JOIN to OPORTUNIDADE_MOTIVO finds a row only if its
                // IDOPORTUNIDADEMOTIVO has a match there. Every other lookup is a LEFT JOIN, so an
                // empty optional key such as IDPRODUTO only leaves its own description column
                // null. CLASSEDEPRODUTO is joined twice (G for IDGRUPO, M for IDMARCA), and so is
                // PRODUTO (P for IDPRODUTO, PC for IDPRODUTOCONCORRENTE). Because of this, each
                // DESCRICAO gets its own AS name ending in DESCRICAO.
                ctx.SQL = $@"SELECT  OMNF.IDOPORTUNIDADEMOTIVONAOFECHAMENTO,
                                      OMNF.IDOPORTUNIDADE ,
                                      OMNF.IDOPORTUNIDADEMOTIVO,
                                      OMNF.DESCRICAOMOTIVONAOFECHAMENTO,
                                      OMNF.IDGRUPO,
                                      OMNF.IDUSUARIOCADASTRO,
                                      OMNF.IDMARCA,
                                      OMNF.IDPRODUTO,
                                      OMNF.COMPROUDACONCORRENCIA,
                                      OMNF.IDEMPRESACONCORRENTE,
                                      OMNF.PRECOCONCORRENTE,  
                                      OMNF.INDISPONIBILIDADEDEESTOQUE,
                                      OMNF.IDORIGEMCOMPRA,
                                      OMNF.ANO,
                                      OMNF.IDDIFERENCIALCONDICAODEPAGAMENTO,
                                      OMNF.IDMOTIVODESISTENCIA,
                                      OMNF.PRETENDECOMPRARNOFUTURO,
                                      OMNF.TEMPOMES,
                                      OMNF.PROGRAMARALERTA,
                                      OMNF.IDTIPOINSATISFACAO,
                                      OMNF.IDDEPARTAMENTOGERADORINSATISFACAO,
                                      OMNF.IDTIPOINDEFERIMENTOCREDITO,
                                      OMNF.IDBANCOCOOPERATIVA,
                                      OMNF.IDPRODUTOCONCORRENTE,
                                      OM.DESCRICAO AS IDOPORTUNIDADEMOTIVODESCRICAO,
                                      G.DESCRICAO AS IDGRUPODESCRICAO,
                                      M.DESCRICAO AS IDMARCADESCRICAO,
                                      P.DESCRICAO AS IDPRODUTODESCRICAO,
                                      EC.DESCRICAO AS IDEMPRESACONCORRENTEDESCRICAO,
                                      OC.DESCRICAO AS IDORIGEMCOMPRADESCRICAO,
                                      DCP.DESCRICAO AS IDDIFERENCIALCONDICAODEPAGAMENTODESCRICAO,
                                      MD.DESCRICAO AS IDMOTIVODESISTENCIADESCRICAO,
                                      TI.DESCRICAO AS IDTIPOINSATISFACAODESCRICAO,
                                      DGI.DESCRICAO AS IDDEPARTAMENTOGERADORINSATISFACAODESCRICAO,
                                      TIC.DESCRICAO AS IDTIPOINDEFERIMENTOCREDITODESCRICAO,
                                      B.DESCRICAO AS IDBANCOCOOPERATIVADESCRICAO,
                                      PC.DESCRICAO AS IDPRODUTOCONCORRENTEDESCRICAO
                               FROM OPORTUNIDADEMOTIVONAOFECHAMENTO  OMNF
                               INNER JOIN OPORTUNIDADE_MOTIVO OM ON OM.IDOPORTUNIDADE_MOTIVO = OMNF.IDOPORTUNIDADEMOTIVO
                               LEFT JOIN CLASSEDEPRODUTO G ON G.IDCLASSEDEPRODUTO = OMNF.IDGRUPO
                               LEFT JOIN CLASSEDEPRODUTO M ON M.IDCLASSEDEPRODUTO = OMNF.IDMARCA
                               LEFT JOIN PRODUTO P ON P.IDPRODUTO = OMNF.IDPRODUTO
                               LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = OMNF.IDEMPRESACONCORRENTE
                               LEFT JOIN ORIGEMDACOMPRA OC ON OC.IDORIGEMDACOMPRA = OMNF.IDORIGEMCOMPRA
                               LEFT JOIN DIFERENCIALCONDICAODEPAGAMENTO DCP ON DCP.IDDIFERENCIALCONDICAODEPAGAMENTO = OMNF.IDDIFERENCIALCONDICAODEPAGAMENTO
                               LEFT JOIN MOTIVODESISTENCIA MD ON MD.IDMOTIVODESISTENCIA = OMNF.IDMOTIVODESISTENCIA
                               LEFT JOIN TIPOINSATISFACAO TI ON TI.IDTIPOINSATISFACAO = OMNF.IDTIPOINSATISFACAO
                               LEFT JOIN DEPARTAMENTOGERADORINSATISFACAO DGI ON DGI.IDDEPARTAMENTOGERADORINSATISFACAO = OMNF.IDDEPARTAMENTOGERADORINSATISFACAO
                               LEFT JOIN TIPOINDEFERIMENTOCREDITO TIC ON TIC.IDTIPOINDEFERIMENTOCREDITO = OMNF.IDTIPOINDEFERIMENTOCREDITO
                               LEFT JOIN BANCOCOOPERATIVA B ON B.IDBANCOCOOPERATIVA = OMNF.IDBANCOCOOPERATIVA
                               LEFT JOIN PRODUTO PC ON PC.IDPRODUTO = OMNF.IDPRODUTOCONCORRENTE
                               WHERE OMNF.IDOPORTUNIDADEMOTIVONAOFECHAMENTO =  {ID}";
                return ctx.OpenFirstOrDefault<OportunidadeMotivoNaoFechamento>();
            }
        }

        /// <summary>
        /// Picks one record for an opportunity that may have several. Rows are sorted by
        /// IDOPORTUNIDADEMOTIVONAOFECHAMENTO ascending and FirstOrDefault takes the first, so the
        /// lowest ID wins. For example, rows 31 and 17 of the same opportunity return row 17; an
        /// opportunity with no rows returns the default value.
        /// </summary>
        public OportunidadeMotivoNaoFechamento GetPorIdOportunidade(long IDoportunidade)
        {
            using (ISQLQuery ctx = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // Same columns and joins as Get. DISTINCT drops rows that repeat in every selected
                // column, and the ORDER BY at the end is what makes the chosen record predictable.
                ctx.SQL = $@"SELECT DISTINCT OMNF.IDOPORTUNIDADEMOTIVONAOFECHAMENTO,
                                      OMNF.IDOPORTUNIDADE ,
                                      OMNF.IDOPORTUNIDADEMOTIVO,
                                      OMNF.DESCRICAOMOTIVONAOFECHAMENTO,
                                      OMNF.IDGRUPO,
                                      OMNF.IDUSUARIOCADASTRO,
                                      OMNF.IDMARCA,
                                      OMNF.IDPRODUTO,
                                      OMNF.COMPROUDACONCORRENCIA,
                                      OMNF.IDEMPRESACONCORRENTE,
                                      OMNF.PRECOCONCORRENTE,  
                                      OMNF.INDISPONIBILIDADEDEESTOQUE,
                                      OMNF.IDORIGEMCOMPRA,
                                      OMNF.ANO,
                                      OMNF.IDDIFERENCIALCONDICAODEPAGAMENTO,
                                      OMNF.IDMOTIVODESISTENCIA,
                                      OMNF.PRETENDECOMPRARNOFUTURO,
                                      OMNF.TEMPOMES,
                                      OMNF.PROGRAMARALERTA,
                                      OMNF.IDTIPOINSATISFACAO,
                                      OMNF.IDDEPARTAMENTOGERADORINSATISFACAO,
                                      OMNF.IDTIPOINDEFERIMENTOCREDITO,
                                      OMNF.IDBANCOCOOPERATIVA,
                                      OMNF.IDPRODUTOCONCORRENTE,
                                      OM.DESCRICAO AS IDOPORTUNIDADEMOTIVODESCRICAO,
                                      G.DESCRICAO AS IDGRUPODESCRICAO,
                                      M.DESCRICAO AS IDMARCADESCRICAO,
                                      P.DESCRICAO AS IDPRODUTODESCRICAO,
                                      EC.DESCRICAO AS IDEMPRESACONCORRENTEDESCRICAO,
                                      OC.DESCRICAO AS IDORIGEMCOMPRADESCRICAO,
                                      DCP.DESCRICAO AS IDDIFERENCIALCONDICAODEPAGAMENTODESCRICAO,
                                      MD.DESCRICAO AS IDMOTIVODESISTENCIADESCRICAO,
                                      TI.DESCRICAO AS IDTIPOINSATISFACAODESCRICAO,
                                      DGI.DESCRICAO AS IDDEPARTAMENTOGERADORINSATISFACAODESCRICAO,
                                      TIC.DESCRICAO AS IDTIPOINDEFERIMENTOCREDITODESCRICAO,
                                      B.DESCRICAO AS IDBANCOCOOPERATIVADESCRICAO,
                                      PC.DESCRICAO AS IDPRODUTOCONCORRENTEDESCRICAO
                               FROM OPORTUNIDADEMOTIVONAOFECHAMENTO  OMNF
                               INNER JOIN OPORTUNIDADE_MOTIVO OM ON OM.IDOPORTUNIDADE_MOTIVO = OMNF.IDOPORTUNIDADEMOTIVO
                               LEFT JOIN CLASSEDEPRODUTO G ON G.IDCLASSEDEPRODUTO = OMNF.IDGRUPO
                               LEFT JOIN CLASSEDEPRODUTO M ON M.IDCLASSEDEPRODUTO = OMNF.IDMARCA
                               LEFT JOIN PRODUTO P ON P.IDPRODUTO = OMNF.IDPRODUTO
                               LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = OMNF.IDEMPRESACONCORRENTE
                               LEFT JOIN ORIGEMDACOMPRA OC ON OC.IDORIGEMDACOMPRA = OMNF.IDORIGEMCOMPRA
                               LEFT JOIN DIFERENCIALCONDICAODEPAGAMENTO DCP ON DCP.IDDIFERENCIALCONDICAODEPAGAMENTO = OMNF.IDDIFERENCIALCONDICAODEPAGAMENTO
                               LEFT JOIN MOTIVODESISTENCIA MD ON MD.IDMOTIVODESISTENCIA = OMNF.IDMOTIVODESISTENCIA
                               LEFT JOIN TIPOINSATISFACAO TI ON TI.IDTIPOINSATISFACAO = OMNF.IDTIPOINSATISFACAO
                               LEFT JOIN DEPARTAMENTOGERADORINSATISFACAO DGI ON DGI.IDDEPARTAMENTOGERADORINSATISFACAO = OMNF.IDDEPARTAMENTOGERADORINSATISFACAO
                               LEFT JOIN TIPOINDEFERIMENTOCREDITO TIC ON TIC.IDTIPOINDEFERIMENTOCREDITO = OMNF.IDTIPOINDEFERIMENTOCREDITO
                               LEFT JOIN BANCOCOOPERATIVA B ON B.IDBANCOCOOPERATIVA = OMNF.IDBANCOCOOPERATIVA
                               LEFT JOIN PRODUTO PC ON PC.IDPRODUTO = OMNF.IDPRODUTOCONCORRENTE
                               WHERE OMNF.IDOPORTUNIDADE =  {IDoportunidade} ORDER BY  OMNF.IDOPORTUNIDADEMOTIVONAOFECHAMENTO ASC";
                // Open returns the full list of the opportunity's rows, and FirstOrDefault then
                // picks from it in memory, so every matching row is read even though only one is
                // kept.
                return ctx.Open<OportunidadeMotivoNaoFechamento>().FirstOrDefault(); ;
            }
        }

        /// <summary>
        /// Returns every record whose IDOPORTUNIDADE is in the list, with no DISTINCT and no ORDER
        /// BY, unlike GetPorIdOportunidade, so duplicates are kept and the order is whatever the
        /// database gives. The list must hold at least one ID, since an empty list leaves nothing
        /// inside IN ( ).
        /// </summary>
        public List<OportunidadeMotivoNaoFechamento> GetPorListIdsOportunidade(List<long> IDoportunidade)
        {
            using (ISQLQuery ctx = Contexto.Util.SQLQueryNewInstance(TransactionDB))
            {

                // This string is not interpolated; the IN list is added by concatenation at the
                // end. string.Join writes the IDs with commas and no spaces, so the list 5, 8, 13
                // ends the query with WHERE OMNF.IDOPORTUNIDADE IN (5,8,13). The joins match Get,
                // so a record counts only when its motive exists in OPORTUNIDADE_MOTIVO.
                ctx.SQL = @"SELECT  OMNF.IDOPORTUNIDADEMOTIVONAOFECHAMENTO,
                                      OMNF.IDOPORTUNIDADE ,
                                      OMNF.IDOPORTUNIDADEMOTIVO,
                                      OMNF.DESCRICAOMOTIVONAOFECHAMENTO,
                                      OMNF.IDGRUPO,
                                      OMNF.IDUSUARIOCADASTRO,
                                      OMNF.IDMARCA,
                                      OMNF.IDPRODUTO,
                                      OMNF.COMPROUDACONCORRENCIA,
                                      OMNF.IDEMPRESACONCORRENTE,
                                      OMNF.PRECOCONCORRENTE,  
                                      OMNF.INDISPONIBILIDADEDEESTOQUE,
                                      OMNF.IDORIGEMCOMPRA,
                                      OMNF.ANO,
                                      OMNF.IDDIFERENCIALCONDICAODEPAGAMENTO,
                                      OMNF.IDMOTIVODESISTENCIA,
                                      OMNF.PRETENDECOMPRARNOFUTURO,
                                      OMNF.TEMPOMES,
                                      OMNF.PROGRAMARALERTA,
                                      OMNF.IDTIPOINSATISFACAO,
                                      OMNF.IDDEPARTAMENTOGERADORINSATISFACAO,
                                      OMNF.IDTIPOINDEFERIMENTOCREDITO,
                                      OMNF.IDBANCOCOOPERATIVA,
                                      OMNF.IDPRODUTOCONCORRENTE,
                                      OM.DESCRICAO AS IDOPORTUNIDADEMOTIVODESCRICAO,
                                      G.DESCRICAO AS IDGRUPODESCRICAO,
                                      M.DESCRICAO AS IDMARCADESCRICAO,
                                      P.DESCRICAO AS IDPRODUTODESCRICAO,
                                      EC.DESCRICAO AS IDEMPRESACONCORRENTEDESCRICAO,
                                      OC.DESCRICAO AS IDORIGEMCOMPRADESCRICAO,
                                      DCP.DESCRICAO AS IDDIFERENCIALCONDICAODEPAGAMENTODESCRICAO,
                                      MD.DESCRICAO AS IDMOTIVODESISTENCIADESCRICAO,
                                      TI.DESCRICAO AS IDTIPOINSATISFACAODESCRICAO,
                                      DGI.DESCRICAO AS IDDEPARTAMENTOGERADORINSATISFACAODESCRICAO,
                                      TIC.DESCRICAO AS IDTIPOINDEFERIMENTOCREDITODESCRICAO,
                                      B.DESCRICAO AS IDBANCOCOOPERATIVADESCRICAO,
                                      PC.DESCRICAO AS IDPRODUTOCONCORRENTEDESCRICAO
                               FROM OPORTUNIDADEMOTIVONAOFECHAMENTO  OMNF
                               INNER JOIN OPORTUNIDADE_MOTIVO OM ON OM.IDOPORTUNIDADE_MOTIVO = OMNF.IDOPORTUNIDADEMOTIVO
                               LEFT JOIN CLASSEDEPRODUTO G ON G.IDCLASSEDEPRODUTO = OMNF.IDGRUPO
                               LEFT JOIN CLASSEDEPRODUTO M ON M.IDCLASSEDEPRODUTO = OMNF.IDMARCA
                               LEFT JOIN PRODUTO P ON P.IDPRODUTO = OMNF.IDPRODUTO
                               LEFT JOIN EMPRESACONCORRENTE EC ON EC.IDEMPRESACONCORRENTE = OMNF.IDEMPRESACONCORRENTE
                               LEFT JOIN ORIGEMDACOMPRA OC ON OC.IDORIGEMDACOMPRA = OMNF.IDORIGEMCOMPRA
                               LEFT JOIN DIFERENCIALCONDICAODEPAGAMENTO DCP ON DCP.IDDIFERENCIALCONDICAODEPAGAMENTO = OMNF.IDDIFERENCIALCONDICAODEPAGAMENTO
                               LEFT JOIN MOTIVODESISTENCIA MD ON MD.IDMOTIVODESISTENCIA = OMNF.IDMOTIVODESISTENCIA
                               LEFT JOIN TIPOINSATISFACAO TI ON TI.IDTIPOINSATISFACAO = OMNF.IDTIPOINSATISFACAO
                               LEFT JOIN DEPARTAMENTOGERADORINSATISFACAO DGI ON DGI.IDDEPARTAMENTOGERADORINSATISFACAO = OMNF.IDDEPARTAMENTOGERADORINSATISFACAO
                               LEFT JOIN TIPOINDEFERIMENTOCREDITO TIC ON TIC.IDTIPOINDEFERIMENTOCREDITO = OMNF.IDTIPOINDEFERIMENTOCREDITO
                               LEFT JOIN BANCOCOOPERATIVA B ON B.IDBANCOCOOPERATIVA = OMNF.IDBANCOCOOPERATIVA
                               LEFT JOIN PRODUTO PC ON PC.IDPRODUTO = OMNF.IDPRODUTOCONCORRENTE
                               WHERE OMNF.IDOPORTUNIDADE IN (" + string.Join(",", IDoportunidade) + ")";
                // The list from Open is returned directly, with no further filtering or sorting in
                // memory.
                return ctx.Open<OportunidadeMotivoNaoFechamento>();
            }
        }




        /// <summary>
        /// Saves through the base class's SaveChanges; unlike OportunidadeTermometroDAO.Salvar, it
        /// sets no fields before saving.
        /// </summary>
        public void Salvar(OportunidadeMotivoNaoFechamento OportunidadeMotivoNaoFechamento)
        {

            SaveChanges(OportunidadeMotivoNaoFechamento);
        }

        /// <summary>
        /// Async form of Salvar; awaiting SaveChangesAsync here lets an exception from the save
        /// reach the caller's await.
        /// </summary>
        public async Task SalvarAsync(OportunidadeMotivoNaoFechamento OportunidadeMotivoNaoFechamento)
        {

            await SaveChangesAsync(OportunidadeMotivoNaoFechamento);
        }

        /// <summary>
        /// Hands the ID straight to the base class's Remove, typed to
        /// OportunidadeMotivoNaoFechamento; nothing here checks first that a row with that ID
        /// exists.
        /// </summary>
        public void Excluir(long IDOportunidadeMotivo)
        {
            Remove(IDOportunidadeMotivo);
        }
    }
}
