/*
 * Stores, loads and deletes multi-selection order headers (PEDIDOMULTISELECAO) in the local SQLite
 * database. It also builds the temporary tables that the ordering code reads products, product
 * classes and price conditions from. Reads join each header to its lookup tables with LEFT JOINs.
 * Saves first probe the key and then insert or update, and deletions remove due-date rows and item
 * rows before the header they belong to. TEMP_PRODUTOSVIGENTESPORUSUARIO is built once and kept
 * while it still has rows for the branch in use, TEMP_CLASSEDEPRODUTO is rebuilt from it on each
 * call, and building the products table writes
 * ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.ClasseDeProduto;
using com.pelnedex.crm.domain.pedido;
using com.pelnedex.crm.utils.enuns;
using CRM_Mobile.Domain;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SQLite;

namespace com.pelnedex.crm.arquitetura.repository.pedido
{
    /// <summary>
    /// Shared repository reached through Instance. The query, insert, execute and delete helpers
    /// come from the Repository base class, while several methods below call DCUtils,
    /// DCConnectionSinc or the MobileConnection connections directly instead.
    /// </summary>
    public class PedidoMultiSelecaoRepository : Repository
    {
        /// <summary>
        /// Backing field for Instance; it stays null until the getter first runs and is set in no
        /// other place.
        /// </summary>
        private static PedidoMultiSelecaoRepository _Instance;
        /// <summary>
        /// Lazily created on first read; every later read returns that same object, so per-instance
        /// values such as SP_LOCALPORUSUARIO are computed once for the shared repository.
        /// </summary>
        public static PedidoMultiSelecaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PedidoMultiSelecaoRepository();
                }
                return _Instance;
            }
        }

        /// <summary>
        /// Loads one header by its key. Every join is a LEFT JOIN, so a header whose lookup keys
        /// are null or point to no row still comes back, just with the matching description columns
        /// null. FirstOrDefault makes the result null when no header has that key. LFE is the site
        /// of the order's branch (FILIAL.IDLOCAL), and SC and PS add the partner id and name
        /// reached through SOCIO.IDPARCEIROSOCIO.
        /// </summary>
        public PedidoMultiSelecao findPedidoMultiSelecao(long idPedidoMultiSelecao)
        {
            // The single ? is bound to idPedidoMultiSelecao. Unlike the attendance reads below,
            // this query selects the delivery partner's name as PEDDESCRICAOPARCEIROENTREGA and
            // the delivery site's bare DESCRICAO with no address text. It also leaves out
            // PEDIDPARCEIROATENDIMENTO, IDATENDIMENTO and DATACADASTRO, so those members are not
            // filled from this read.
            return Select<PedidoMultiSelecao>(@"SELECT PMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
	                                         PMS.PEDIDTIPONEGOCIACAO AS PEDIDTIPONEGOCIACAO,                                         
                                             TN.DESCRICAO AS PEDDESCRICAOTIPONEGOCIACAO, 
	                                         PMS.PEDIDLOCALFATURAMENTO AS PEDIDLOCALFATURAMENTO,                                         
                                             LF.DESCRICAO AS PEDDESCRICAOLOCALFATURAMENTO,
	                                         PMS.PEDIDLOCALENTREGA AS PEDIDLOCALENTREGA,                                         
                                             LE.DESCRICAO AS PEDDESCRICAOLOCALENTREGA,
                                             TDC.DESCRICAO AS PEDDESCRICAOTIPODOCUMENTOCOBRANCA,                                           
                                             PE.NOME AS PEDDESCRICAOPARCEIROENTREGA,
	                                         PMS.PEDIDTIPODOCUMENTOCOBRANCA AS PEDIDTIPODOCUMENTOCOBRANCA,
                                             TDC.DESCRICAO AS PEDDESCRICAOTIPODOCUMENTOCOBRANCA,
	                                         PMS.PEDOBSERVACAO AS PEDOBSERVACAO,
	                                         PMS.PEDVENCIMENTONOFATURAMENTO AS PEDVENCIMENTONOFATURAMENTO,
	                                         PMS.PEDDATAENTREGA AS PEDDATAENTREGA,
	                                         PMS.PEDIDFILIAL AS PEDIDFILIAL,
                                             --PMS.PEDFINANCIADO AS PEDFINANCIADO,
                                             LFE.DESCRICAO AS DESCRICAOFILIALENTREGA_ITENS,
	                                         PMS.PEDDESCONTOPONTUALIDADE AS PEDDESCONTOPONTUALIDADE,
	                                         PMS.PEDASSINATURA AS PEDASSINATURA,
	                                         PMS.PEDIDSAFRA AS PEDIDSAFRA, 
                                             PMS.PEDTROCA AS PEDTROCA,                                
                                             PMS.PEDENTREGARETIRADA AS PEDENTREGARETIRADA,         
                                             S.DESCRICAO AS PEDDESCRICAOSAFRA,
	                                         PMS.PEDIDPARCEIROENTREGA AS PEDIDPARCEIROENTREGA,
	                                         PMS.DATAENTREGA_ITENS AS DATAENTREGA_ITENS,
	                                         PMS.IDFILIALENTREGA_ITENS AS IDFILIALENTREGA_ITENS,
	                                         PMS.IDSAFRA_ITENS AS IDSAFRA_ITENS,                                         
                                             SI.DESCRICAO AS DESCRICAOSAFRA_ITENS,
                                             PMS.PEDREALIZADOFEIRA AS PEDREALIZADOFEIRA,
                                             SC.IDSOCIO,
                                             PS.NOME AS NOMESOCIO,
                                             PS.IDPARCEIRO AS IDPARCEIROSOCIO,
                                             PMS.IDCIDADEENTREGA,
                                             PMS.DISTANCIAENTREGA
                                          FROM PEDIDOMULTISELECAO PMS    
                                          LEFT JOIN TIPONEGOCIACAO TN ON (TN.IDTIPONEGOCIACAO = PMS.PEDIDTIPONEGOCIACAO) 
                                          LEFT JOIN LOCAL LF ON (LF.IDLOCAL = PMS.PEDIDLOCALFATURAMENTO)                                           
                                          LEFT JOIN LOCAL LE ON (LE.IDLOCAL = PMS.PEDIDLOCALENTREGA)                                               
                                          LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON (TDC.IDTIPODOCUMENTOCOBRANCA = PMS.PEDIDTIPODOCUMENTOCOBRANCA)
                                          LEFT JOIN FILIAL F ON (F.IDFILIAL = PMS.PEDIDFILIAL)
                                          LEFT JOIN LOCAL LFE ON (LFE.IDLOCAL = F.IDLOCAL)                               
                                          LEFT JOIN SAFRA S ON (S.IDSAFRA = PMS.PEDIDSAFRA)
                                          LEFT JOIN SAFRA SI ON (SI.IDSAFRA = PMS.IDSAFRA_ITENS)                                            
                                          LEFT JOIN PARCEIRO PE ON PE.IDPARCEIRO = PMS.PEDIDPARCEIROENTREGA
                                          LEFT JOIN SOCIO SC ON SC.IDSOCIO = PMS.IDSOCIO
                                          LEFT JOIN PARCEIRO PS ON PS.IDPARCEIRO = SC.IDPARCEIROSOCIO
                                          WHERE PMS.IDPEDIDOMULTISELECAO = ?", idPedidoMultiSelecao)
                                         .FirstOrDefault();
        }

        /// <summary>
        /// Returns every header tied to one attendance, or, when idAtendimento is null, every
        /// header tied to none. It selects the attendance fields (PEDIDPARCEIROATENDIMENTO,
        /// IDATENDIMENTO, DATACADASTRO) but no partner (SOCIO) columns and no PEDREALIZADOFEIRA. It
        /// names the delivery partner PEDNOMEPARCEIROENTREGA. ExcluirPorIdAtendimento relies on
        /// this list to find the orders it deletes.
        /// </summary>
        public List<PedidoMultiSelecao> findPedidoMultiSelecaoPorIdAtendimento(long? idAtendimento)
        {
            // Delivery site label in the form 'descricao - endereco - cidade - UF'. COALESCE turns
            // a missing address, city or state into an empty string, and REPLACE then removes each
            // '-  -' (dash, two spaces, dash) left behind by an empty middle part. Example: site
            // 'Site', no address, city 'Town', state 'SP' gives 'Site -  - Town - SP', which
            // becomes 'Site  Town - SP'. The site description itself is not coalesced, so when it
            // is null, or no LOCAL row matches, the whole label is null.
            var enderecoLocalEntrega = "REPLACE((LE.DESCRICAO || ' - ' || COALESCE(LE.ENDERECO, '') || ' - ' || COALESCE(C.DESCRICAO, '') || ' - ' || COALESCE(UF.SIGLA, '')), '-  -', '') AS PEDDESCRICAOLOCALENTREGA";
            // A null attendance is matched with IS NULL because '= ?' bound to NULL is never true
            // in SQL. With a value, the ? in the clause is bound to idAtendimento.
            var parametro = idAtendimento.HasValue ? " WHERE PMS.IDATENDIMENTO = ? " : " WHERE PMS.IDATENDIMENTO IS NULL ";

            // Same header projection as findPedidoMultiSelecao plus the attendance fields. CIDADE
            // and UNIDADEFEDERATIVA are joined only to feed the address label. The interpolated
            // parametro holds the WHERE, so it must stay the last text after the joins.
            return Select<PedidoMultiSelecao>($@"SELECT PMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
                                             PMS.PEDIDPARCEIROATENDIMENTO AS PEDIDPARCEIROATENDIMENTO,
	                                         PMS.PEDIDTIPONEGOCIACAO AS PEDIDTIPONEGOCIACAO,                                         
                                             TN.DESCRICAO AS PEDDESCRICAOTIPONEGOCIACAO, 
	                                         PMS.PEDIDLOCALFATURAMENTO AS PEDIDLOCALFATURAMENTO,                                         
                                             LF.DESCRICAO AS PEDDESCRICAOLOCALFATURAMENTO,
	                                         PMS.PEDIDLOCALENTREGA AS PEDIDLOCALENTREGA,                                         
                                             {enderecoLocalEntrega},
                                             TDC.DESCRICAO AS PEDDESCRICAOTIPODOCUMENTOCOBRANCA,                                           
                                             PE.NOME AS PEDNOMEPARCEIROENTREGA,
	                                         PMS.PEDIDTIPODOCUMENTOCOBRANCA AS PEDIDTIPODOCUMENTOCOBRANCA,
                                             TDC.DESCRICAO AS PEDDESCRICAOTIPODOCUMENTOCOBRANCA,
	                                         PMS.PEDOBSERVACAO AS PEDOBSERVACAO,
	                                         PMS.PEDVENCIMENTONOFATURAMENTO AS PEDVENCIMENTONOFATURAMENTO,
	                                         PMS.PEDDATAENTREGA AS PEDDATAENTREGA,
	                                         PMS.PEDIDFILIAL AS PEDIDFILIAL,
                                             LFE.DESCRICAO AS DESCRICAOFILIALENTREGA_ITENS,
	                                         PMS.PEDDESCONTOPONTUALIDADE AS PEDDESCONTOPONTUALIDADE,
	                                         PMS.PEDASSINATURA AS PEDASSINATURA,
	                                         PMS.PEDIDSAFRA AS PEDIDSAFRA,                                         
                                             S.DESCRICAO AS PEDDESCRICAOSAFRA,
	                                         PMS.PEDIDPARCEIROENTREGA AS PEDIDPARCEIROENTREGA,
	                                         PMS.DATAENTREGA_ITENS AS DATAENTREGA_ITENS,
	                                         PMS.IDFILIALENTREGA_ITENS AS IDFILIALENTREGA_ITENS,
	                                         PMS.IDSAFRA_ITENS AS IDSAFRA_ITENS,                                         
                                             SI.DESCRICAO AS DESCRICAOSAFRA_ITENS,
                                             PMS.IDATENDIMENTO AS IDATENDIMENTO,
                                             --PMS.PEDFINANCIADO AS PEDFINANCIADO,
                                             PMS.PEDTROCA AS PEDTROCA,
                                             PMS.PEDENTREGARETIRADA AS PEDENTREGARETIRADA,
                                             PMS.DATACADASTRO AS DATACADASTRO,
                                             PMS.IDCIDADEENTREGA,
                                             PMS.DISTANCIAENTREGA
                                             FROM PEDIDOMULTISELECAO PMS    
                                             LEFT JOIN TIPONEGOCIACAO TN ON (TN.IDTIPONEGOCIACAO = PMS.PEDIDTIPONEGOCIACAO) 
                                             LEFT JOIN LOCAL LF ON (LF.IDLOCAL = PMS.PEDIDLOCALFATURAMENTO)                                           
                                             LEFT JOIN LOCAL LE ON (LE.IDLOCAL = PMS.PEDIDLOCALENTREGA)                                               
                                             LEFT JOIN CIDADE C ON (C.IDCIDADE = LE.IDCIDADE)
                                             LEFT JOIN UNIDADEFEDERATIVA UF ON (UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA)
                                             LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON (TDC.IDTIPODOCUMENTOCOBRANCA = PMS.PEDIDTIPODOCUMENTOCOBRANCA)
                                             LEFT JOIN FILIAL F ON (F.IDFILIAL = PMS.PEDIDFILIAL)
                                             LEFT JOIN LOCAL LFE ON (LFE.IDLOCAL = F.IDLOCAL)                               
                                             LEFT JOIN SAFRA S ON (S.IDSAFRA = PMS.PEDIDSAFRA)
                                             LEFT JOIN SAFRA SI ON (SI.IDSAFRA = PMS.IDSAFRA_ITENS)                                            
                                             LEFT JOIN PARCEIRO PE ON PE.IDPARCEIRO = PMS.PEDIDPARCEIROENTREGA
                                             {parametro}", idAtendimento);
        }

        /// <summary>
        /// Returns the first header that matches an optional key and an optional attendance. It
        /// selects the widest column set of the three reads: the attendance fields, the partner
        /// (SOCIO) columns, PEDREALIZADOFEIRA and the address label. The two filters are joined
        /// with AND. When both are null no filter applies, and the first header SQLite returns
        /// comes back, or null when the table is empty. There is no ORDER BY, so when several
        /// headers match, which one comes first is left to SQLite.
        /// </summary>
        public async Task<PedidoMultiSelecao> findPedidoMultiSelecaoPorIdAtendimentoAsync(long? idAtendimento, long? iDPedidoMultiSelecao = null)
        {
            var enderecoLocalEntrega = "REPLACE((LE.DESCRICAO || ' - ' || COALESCE(LE.ENDERECO, '') || ' - ' || COALESCE(C.DESCRICAO, '') || ' - ' || COALESCE(UF.SIGLA, '')), '-  -', '') AS PEDDESCRICAOLOCALENTREGA";
            // Here a null attendance drops the attendance filter, where the list method matches IS
            // NULL instead. The value is written into the SQL text rather than bound. Example:
            // idAtendimento 5 with no key gives 'WHERE 1 = 1  AND PMS.IDATENDIMENTO = 5 '.
            var parametro = idAtendimento.HasValue ? $" AND PMS.IDATENDIMENTO = {idAtendimento} " : " ";
            // 'WHERE 1 = 1' is true for every row. It gives parametro, which begins with AND, a
            // WHERE to follow when no key is given.
            var idPedidoMultiSelecao = iDPedidoMultiSelecao.HasValue ? $" WHERE PMS.IDPEDIDOMULTISELECAO = {iDPedidoMultiSelecao}" : "WHERE 1 = 1";

            // SelectAsync is awaited first, and FirstOrDefault then takes the head of the returned
            // list, which is null when nothing matched.
            return (await SelectAsync<PedidoMultiSelecao>($@"SELECT PMS.IDPEDIDOMULTISELECAO AS IDPEDIDOMULTISELECAO,
                                                PMS.PEDIDPARCEIROATENDIMENTO AS PEDIDPARCEIROATENDIMENTO,
	                                            PMS.PEDIDTIPONEGOCIACAO AS PEDIDTIPONEGOCIACAO,                                         
                                                TN.DESCRICAO AS PEDDESCRICAOTIPONEGOCIACAO, 
	                                            PMS.PEDIDLOCALFATURAMENTO AS PEDIDLOCALFATURAMENTO,                                         
                                                LF.DESCRICAO AS PEDDESCRICAOLOCALFATURAMENTO,
	                                            PMS.PEDIDLOCALENTREGA AS PEDIDLOCALENTREGA,                                         
                                                {enderecoLocalEntrega},
                                                TDC.DESCRICAO AS PEDDESCRICAOTIPODOCUMENTOCOBRANCA,                                           
                                                PE.NOME AS PEDNOMEPARCEIROENTREGA,
	                                            PMS.PEDIDTIPODOCUMENTOCOBRANCA AS PEDIDTIPODOCUMENTOCOBRANCA,
                                                TDC.DESCRICAO AS PEDDESCRICAOTIPODOCUMENTOCOBRANCA,
	                                            PMS.PEDOBSERVACAO AS PEDOBSERVACAO,
	                                            PMS.PEDVENCIMENTONOFATURAMENTO AS PEDVENCIMENTONOFATURAMENTO,
	                                            PMS.PEDDATAENTREGA AS PEDDATAENTREGA,
	                                            PMS.PEDIDFILIAL AS PEDIDFILIAL,
                                                LFE.DESCRICAO AS DESCRICAOFILIALENTREGA_ITENS,
	                                            PMS.PEDDESCONTOPONTUALIDADE AS PEDDESCONTOPONTUALIDADE,
	                                            PMS.PEDASSINATURA AS PEDASSINATURA,
	                                            PMS.PEDIDSAFRA AS PEDIDSAFRA,                                         
                                                S.DESCRICAO AS PEDDESCRICAOSAFRA,
	                                            PMS.PEDIDPARCEIROENTREGA AS PEDIDPARCEIROENTREGA,
	                                            PMS.DATAENTREGA_ITENS AS DATAENTREGA_ITENS,
	                                            PMS.IDFILIALENTREGA_ITENS AS IDFILIALENTREGA_ITENS,
	                                            PMS.IDSAFRA_ITENS AS IDSAFRA_ITENS,                                         
                                                SI.DESCRICAO AS DESCRICAOSAFRA_ITENS,
                                                PMS.IDATENDIMENTO AS IDATENDIMENTO,
                                                --PMS.PEDFINANCIADO AS PEDFINANCIADO,
                                                PMS.PEDTROCA AS PEDTROCA,
                                                PMS.PEDENTREGARETIRADA AS PEDENTREGARETIRADA,
                                                PMS.DATACADASTRO AS DATACADASTRO,
                                                SC.IDSOCIO,
                                                PS.NOME AS NOMESOCIO,
                                                PS.IDPARCEIRO AS IDPARCEIROSOCIO,
                                                PMS.IDCIDADEENTREGA,
                                                PMS.DISTANCIAENTREGA,
                                                PMS.PEDREALIZADOFEIRA
                                             FROM PEDIDOMULTISELECAO PMS    
                                             LEFT JOIN TIPONEGOCIACAO TN ON (TN.IDTIPONEGOCIACAO = PMS.PEDIDTIPONEGOCIACAO) 
                                             LEFT JOIN LOCAL LF ON (LF.IDLOCAL = PMS.PEDIDLOCALFATURAMENTO)                                           
                                             LEFT JOIN LOCAL LE ON (LE.IDLOCAL = PMS.PEDIDLOCALENTREGA)                                               
                                             LEFT JOIN CIDADE C ON (C.IDCIDADE = LE.IDCIDADE)
                                             LEFT JOIN UNIDADEFEDERATIVA UF ON (UF.IDUNIDADEFEDERATIVA = C.IDUNIDADEFEDERATIVA)
                                             LEFT JOIN TIPODOCUMENTOCOBRANCA TDC ON (TDC.IDTIPODOCUMENTOCOBRANCA = PMS.PEDIDTIPODOCUMENTOCOBRANCA)
                                             LEFT JOIN FILIAL F ON (F.IDFILIAL = PMS.PEDIDFILIAL)
                                             LEFT JOIN LOCAL LFE ON (LFE.IDLOCAL = F.IDLOCAL)                               
                                             LEFT JOIN SAFRA S ON (S.IDSAFRA = PMS.PEDIDSAFRA)
                                             LEFT JOIN SAFRA SI ON (SI.IDSAFRA = PMS.IDSAFRA_ITENS)                                            
                                             LEFT JOIN PARCEIRO PE ON PE.IDPARCEIRO = PMS.PEDIDPARCEIROENTREGA
                                             LEFT JOIN SOCIO SC ON SC.IDSOCIO = PMS.IDSOCIO
                                             LEFT JOIN PARCEIRO PS ON PS.IDPARCEIRO = SC.IDPARCEIROSOCIO
                                             {idPedidoMultiSelecao} {parametro}"))
                                             .FirstOrDefault();
        }

        /// <summary>
        /// Saves a header by probing its key: an existing row is updated in place and a missing one
        /// is inserted. Returns true when the statement reports at least one affected row. On both
        /// paths PEDIDFILIAL is taken from MobileContext.Instance.getIdFilial() at save time,
        /// whatever branch the object itself holds.
        /// </summary>
        public bool Salvar(PedidoMultiSelecao pedidoMultiSelecao)
        {
            List<object> param = null;

            // ALTERAR is the starting value, and only a probe result of 0 switches it to INSERIR.
            // The switch below therefore takes one of those two cases.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.ALTERAR;
            // 'SELECT 1' yields 1 when the key exists, and the code reads a result of 0 as 'no
            // such row'.
            var qtd = ExecuteScalar<int>("SELECT 1 FROM PEDIDOMULTISELECAO WHERE IDPEDIDOMULTISELECAO = ?", pedidoMultiSelecao.idPedidoMultiSelecao);
            if (qtd == 0)
            {
                tipoOperacao = DCTipoOperacao.INSERIR;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERIR:
                    // Values bind by position, so this list must keep the order of the INSERT
                    // column list: 25 values for 25 placeholders. PEDTROCA stores troca_itens as 1
                    // or 0. DATACADASTRO is stamped with Contexto.Instance.DataHoraAtual at insert
                    // time. The last three entries fill IDSOCIO, IDCIDADEENTREGA and
                    // DISTANCIAENTREGA.
                    param = new List<object>
                    {
                       pedidoMultiSelecao.idPedidoMultiSelecao,       //                   IDPEDIDOMULTISELECAO,
                       pedidoMultiSelecao.pedIdParceiroAtendimento,   //                   PEDIDPARCEIROATENDIMENTO,
                       pedidoMultiSelecao.pedIdTipoNegociacao,        //                   PEDIDTIPONEGOCIACAO,
                       pedidoMultiSelecao.pedIdLocalFaturamento,      //                   PEDIDLOCALFATURAMENTO,
                       pedidoMultiSelecao.pedIdLocalEntrega,          //                   PEDIDLOCALENTREGA,
                       pedidoMultiSelecao.pedIdTipoDocumentoCobranca, //                   PEDIDTIPODOCUMENTOCOBRANCA,
                       pedidoMultiSelecao.pedObservacao,              //                   PEDOBSERVACAO,
                       pedidoMultiSelecao.pedVencimentoNoFaturamento, //                   PEDVENCIMENTONOFATURAMENTO,
                       pedidoMultiSelecao.pedDataEntrega,             //                   PEDDATAENTREGA,
                       MobileContext.Instance.getIdFilial(),          //                   PEDIDFILIAL,
                       pedidoMultiSelecao.pedDescontoPontualidade,    //                   PEDDESCONTOPONTUALIDADE,
                       pedidoMultiSelecao.troca_itens ? 1 : 0,        //                   PEDTROCA,
                       pedidoMultiSelecao.pedAssinatura,              //                   PEDASSINATURA,
                       pedidoMultiSelecao.pedIdSafra,                 //                   PEDIDSAFRA,
                       pedidoMultiSelecao.pedIdParceiroEntrega,       //                   PEDIDPARCEIROENTREGA,
                       pedidoMultiSelecao.pedEntregaRetirada,         //                   PEDENTREGARETIRADA,
                       pedidoMultiSelecao.dataEntrega_Itens,          //                   DATAENTREGA_ITENS,
                       pedidoMultiSelecao.idFilialEntrega_itens,      //                   IDFILIALENTREGA_ITENS,
                       pedidoMultiSelecao.idSafra_Itens,              //                   IDSAFRA_ITENS,
                       pedidoMultiSelecao.idAtendimento,              //                   IDATENDIMENTO
                       Contexto.Instance.DataHoraAtual,               //                   DATACADASTRO
                       pedidoMultiSelecao.pedRealizadoFeira,          //                   PEDREALIZADOFEIRA
                       pedidoMultiSelecao.idSocio,
                       pedidoMultiSelecao.idCidadeEntrega,
                       pedidoMultiSelecao.DistanciaEntrega
                    };
                    // Insert's result is compared with 0, so this path returns false only when the
                    // helper reports that no row was written.
                    return Insert(@"INSERT INTO PEDIDOMULTISELECAO (
	                           IDPEDIDOMULTISELECAO,
                               PEDIDPARCEIROATENDIMENTO,
                               PEDIDTIPONEGOCIACAO,
                               PEDIDLOCALFATURAMENTO,
                               PEDIDLOCALENTREGA,
                               PEDIDTIPODOCUMENTOCOBRANCA,
                               PEDOBSERVACAO,
                               PEDVENCIMENTONOFATURAMENTO,
                               PEDDATAENTREGA,
                               PEDIDFILIAL,
                               PEDDESCONTOPONTUALIDADE,
                               PEDTROCA,
                               PEDASSINATURA,
                               PEDIDSAFRA,
                               PEDIDPARCEIROENTREGA,
                               PEDENTREGARETIRADA,
                               DATAENTREGA_ITENS,
                               IDFILIALENTREGA_ITENS,
                               IDSAFRA_ITENS,
                               IDATENDIMENTO,
                               DATACADASTRO,
                               PEDREALIZADOFEIRA,
                               IDSOCIO,
                               IDCIDADEENTREGA,
                               DISTANCIAENTREGA)
                          VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)"
                    , param.ToArray()) > 0;

                case DCTipoOperacao.ALTERAR:
                    // The other 22 values follow the SET order, and the key goes last to bind the
                    // WHERE. IDATENDIMENTO and DATACADASTRO are not in the list, so an update
                    // keeps the attendance link and the creation stamp the row was inserted with.
                    param = new List<object>
                    {
                       pedidoMultiSelecao.pedIdParceiroAtendimento,   //                   PEDIDPARCEIROATENDIMENTO = ?,
                       pedidoMultiSelecao.pedIdTipoNegociacao,        //                   PEDIDTIPONEGOCIACAO = ?,
                       pedidoMultiSelecao.pedIdLocalFaturamento,      //                   PEDIDLOCALFATURAMENTO = ?,
                       pedidoMultiSelecao.pedIdLocalEntrega,          //                   PEDIDLOCALENTREGA = ?,
                       pedidoMultiSelecao.pedIdTipoDocumentoCobranca, //                   PEDIDTIPODOCUMENTOCOBRANCA = ?
                       pedidoMultiSelecao.pedObservacao,              //                   PEDOBSERVACAO = ?,
                       pedidoMultiSelecao.pedVencimentoNoFaturamento, //                   PEDVENCIMENTONOFATURAMENTO = ?,
                       pedidoMultiSelecao.pedDataEntrega,             //                   PEDDATAENTREGA = ?,
                       MobileContext.Instance.getIdFilial(),          //                   PEDIDFILIAL = ?,
                       pedidoMultiSelecao.pedDescontoPontualidade,    //                   PEDDESCONTOPONTUALIDADE = ?,
                       pedidoMultiSelecao.troca_itens ? 1 : 0,        //                   PEDTROCA = ?,
                       pedidoMultiSelecao.pedAssinatura,              //                   PEDASSINATURA = ?,
                       pedidoMultiSelecao.pedIdSafra,                 //                   PEDIDSAFRA = ?,
                       pedidoMultiSelecao.pedIdParceiroEntrega,       //                   PEDIDPARCEIROENTREGA = ?,
                       pedidoMultiSelecao.pedEntregaRetirada,         //                   PEDENTREGARETIRADA = ?,
                       pedidoMultiSelecao.dataEntrega_Itens,          //                   DATAENTREGA_ITENS = ?,
                       pedidoMultiSelecao.idFilialEntrega_itens,      //                   IDFILIALENTREGA_ITENS = ?,
                       pedidoMultiSelecao.idSafra_Itens,              //                   IDSAFRA_ITENS = ?,
                       pedidoMultiSelecao.pedRealizadoFeira,          //                   PEDREALIZADOFEIRA = ?
                       pedidoMultiSelecao.idSocio,
                       pedidoMultiSelecao.idCidadeEntrega,
                       pedidoMultiSelecao.DistanciaEntrega,
                       pedidoMultiSelecao.idPedidoMultiSelecao        //                   IDPEDIDOMULTISELECAO = ?
                    };
                    // Returns true when Execute reports more than zero rows for the UPDATE.
                    return (Execute(@"UPDATE PEDIDOMULTISELECAO
                               SET PEDIDPARCEIROATENDIMENTO = ?,
                                   PEDIDTIPONEGOCIACAO = ?,
                                   PEDIDLOCALFATURAMENTO = ?,
                                   PEDIDLOCALENTREGA = ?,
                                   PEDIDTIPODOCUMENTOCOBRANCA = ?,
                                   PEDOBSERVACAO = ?,
                                   PEDVENCIMENTONOFATURAMENTO = ?,
                                   PEDDATAENTREGA = ?,
                                   PEDIDFILIAL = ?,
                                   PEDDESCONTOPONTUALIDADE = ?,
                                   PEDTROCA = ?,
                                   PEDASSINATURA = ?,
                                   PEDIDSAFRA = ?,
                                   PEDIDPARCEIROENTREGA = ?,
                                   PEDENTREGARETIRADA = ?,
                                   DATAENTREGA_ITENS = ?,
                                   IDFILIALENTREGA_ITENS = ?,
                                   IDSAFRA_ITENS = ?,
                                   PEDREALIZADOFEIRA = ?,
                                   IDSOCIO = ?,
                                   IDCIDADEENTREGA = ?,
                                   DISTANCIAENTREGA = ?
                             WHERE IDPEDIDOMULTISELECAO = ?"
                    , param.ToArray())) > 0;
                default:
                    return true;
            }

        }

        /// <summary>
        /// Async counterpart of Salvar. It probes with ExecuteScalarAsync and writes through
        /// MobileConnection.connectionSync.ExecuteAsync instead of the base Insert and Execute
        /// helpers. Its column set is narrower: PEDIDPARCEIROATENDIMENTO and PEDREALIZADOFEIRA are
        /// neither inserted nor updated, so an update leaves their stored values as they were and
        /// an insert writes nothing to them. Returns true when the statement reports an affected
        /// row.
        /// </summary>
        public async Task<bool> SalvarAsync(PedidoMultiSelecao pedidoMultiSelecao)
        {
            List<object> param = null;

            DCTipoOperacao tipoOperacao = DCTipoOperacao.ALTERAR;
            // Same existence probe as Salvar: a result of 0 is read as a missing row and leads to
            // an insert.
            var qtd = await ExecuteScalarAsync<int>("SELECT 1 FROM PEDIDOMULTISELECAO WHERE IDPEDIDOMULTISELECAO = ?", pedidoMultiSelecao.idPedidoMultiSelecao);
            if (qtd == 0)
            {
                tipoOperacao = DCTipoOperacao.INSERIR;
            }

            switch (tipoOperacao)
            {
                case DCTipoOperacao.INSERIR:
                    // 23 values in the order of the 23 insert columns. As in Salvar, the branch
                    // comes from MobileContext, troca_itens becomes 1 or 0, and DATACADASTRO is
                    // the current Contexto time.
                    param = new List<object>
                    {
                       pedidoMultiSelecao.idPedidoMultiSelecao,       //                   IDPEDIDOMULTISELECAO,
                       pedidoMultiSelecao.pedIdTipoNegociacao,        //                   PEDIDTIPONEGOCIACAO,
                       pedidoMultiSelecao.pedIdLocalFaturamento,      //                   PEDIDLOCALFATURAMENTO,
                       pedidoMultiSelecao.pedIdLocalEntrega,          //                   PEDIDLOCALENTREGA,
                       pedidoMultiSelecao.pedIdTipoDocumentoCobranca, //                   PEDIDTIPODOCUMENTOCOBRANCA,
                       pedidoMultiSelecao.pedObservacao,              //                   PEDOBSERVACAO,
                       pedidoMultiSelecao.pedVencimentoNoFaturamento, //                   PEDVENCIMENTONOFATURAMENTO,
                       pedidoMultiSelecao.pedDataEntrega,             //                   PEDDATAENTREGA,
                       MobileContext.Instance.getIdFilial(),          //                   PEDIDFILIAL,
                       pedidoMultiSelecao.pedDescontoPontualidade,    //                   PEDDESCONTOPONTUALIDADE,
                       pedidoMultiSelecao.troca_itens ? 1 : 0,        //                   PEDTROCA,
                       pedidoMultiSelecao.pedAssinatura,              //                   PEDASSINATURA,
                       pedidoMultiSelecao.pedIdSafra,                 //                   PEDIDSAFRA,
                       pedidoMultiSelecao.pedIdParceiroEntrega,       //                   PEDIDPARCEIROENTREGA,
                       pedidoMultiSelecao.pedEntregaRetirada,         //                   PEDENTREGARETIRADA,
                       pedidoMultiSelecao.dataEntrega_Itens,          //                   DATAENTREGA_ITENS,
                       pedidoMultiSelecao.idFilialEntrega_itens,      //                   IDFILIALENTREGA_ITENS,
                       pedidoMultiSelecao.idSafra_Itens,              //                   IDSAFRA_ITENS,
                       pedidoMultiSelecao.idAtendimento,              //                   IDATENDIMENTO
                       Contexto.Instance.DataHoraAtual,               //                   DATACADASTRO
                       pedidoMultiSelecao.idSocio,
                       pedidoMultiSelecao.idCidadeEntrega,
                       pedidoMultiSelecao.DistanciaEntrega
                    };
                    // ExecuteAsync returns the number of rows the statement changed, which is
                    // compared with 0 to give the result.
                    return (await MobileConnection.connectionSync.ExecuteAsync(@"INSERT INTO PEDIDOMULTISELECAO (
	                           IDPEDIDOMULTISELECAO,
                               PEDIDTIPONEGOCIACAO,
                               PEDIDLOCALFATURAMENTO,
                               PEDIDLOCALENTREGA,
                               PEDIDTIPODOCUMENTOCOBRANCA,
                               PEDOBSERVACAO,
                               PEDVENCIMENTONOFATURAMENTO,
                               PEDDATAENTREGA,
                               PEDIDFILIAL,
                               PEDDESCONTOPONTUALIDADE,
                               PEDTROCA,
                               PEDASSINATURA,
                               PEDIDSAFRA,
                               PEDIDPARCEIROENTREGA,
                               PEDENTREGARETIRADA,
                               DATAENTREGA_ITENS,
                               IDFILIALENTREGA_ITENS,
                               IDSAFRA_ITENS,
                               IDATENDIMENTO,
                               DATACADASTRO,
                               IDSOCIO,
                               IDCIDADEENTREGA,
                               DISTANCIAENTREGA)
                          VALUES (?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)"
                    , param.ToArray())) > 0;

                case DCTipoOperacao.ALTERAR:
                    // 20 SET values followed by the key for the WHERE, 21 in all. As in Salvar,
                    // the attendance link and the creation stamp stay as they were inserted.
                    param = new List<object>
                    {
                       pedidoMultiSelecao.pedIdTipoNegociacao,        //                   PEDIDTIPONEGOCIACAO = ?,
                       pedidoMultiSelecao.pedIdLocalFaturamento,      //                   PEDIDLOCALFATURAMENTO = ?,
                       pedidoMultiSelecao.pedIdLocalEntrega,          //                   PEDIDLOCALENTREGA = ?,
                       pedidoMultiSelecao.pedIdTipoDocumentoCobranca, //                   PEDIDTIPODOCUMENTOCOBRANCA = ?
                       pedidoMultiSelecao.pedObservacao,              //                   PEDOBSERVACAO = ?,
                       pedidoMultiSelecao.pedVencimentoNoFaturamento, //                   PEDVENCIMENTONOFATURAMENTO = ?,
                       pedidoMultiSelecao.pedDataEntrega,             //                   PEDDATAENTREGA = ?,
                       MobileContext.Instance.getIdFilial(),          //                   PEDIDFILIAL = ?,
                       pedidoMultiSelecao.pedDescontoPontualidade,    //                   PEDDESCONTOPONTUALIDADE = ?,
                       pedidoMultiSelecao.troca_itens ? 1 : 0,        //                   PEDTROCA = ?,
                       pedidoMultiSelecao.pedAssinatura,              //                   PEDASSINATURA = ?,
                       pedidoMultiSelecao.pedIdSafra,                 //                   PEDIDSAFRA = ?,
                       pedidoMultiSelecao.pedIdParceiroEntrega,       //                   PEDIDPARCEIROENTREGA = ?,
                       pedidoMultiSelecao.pedEntregaRetirada,         //                   PEDENTREGARETIRADA = ?,
                       pedidoMultiSelecao.dataEntrega_Itens,          //                   DATAENTREGA_ITENS = ?,
                       pedidoMultiSelecao.idFilialEntrega_itens,      //                   IDFILIALENTREGA_ITENS = ?,
                       pedidoMultiSelecao.idSafra_Itens,              //                   IDSAFRA_ITENS = ?,
                       pedidoMultiSelecao.idSocio,
                       pedidoMultiSelecao.idCidadeEntrega,
                       pedidoMultiSelecao.DistanciaEntrega,
                       pedidoMultiSelecao.idPedidoMultiSelecao        //                   IDPEDIDOMULTISELECAO = ?
                    };
                    return (await MobileConnection.connectionSync.ExecuteAsync(@"UPDATE PEDIDOMULTISELECAO
                               SET PEDIDTIPONEGOCIACAO = ?,
                                   PEDIDLOCALFATURAMENTO = ?,
                                   PEDIDLOCALENTREGA = ?,
                                   PEDIDTIPODOCUMENTOCOBRANCA = ?,
                                   PEDOBSERVACAO = ?,
                                   PEDVENCIMENTONOFATURAMENTO = ?,
                                   PEDDATAENTREGA = ?,
                                   PEDIDFILIAL = ?,
                                   PEDDESCONTOPONTUALIDADE = ?,
                                   PEDTROCA = ?,
                                   PEDASSINATURA = ?,
                                   PEDIDSAFRA = ?,
                                   PEDIDPARCEIROENTREGA = ?,
                                   PEDENTREGARETIRADA = ?,
                                   DATAENTREGA_ITENS = ?,
                                   IDFILIALENTREGA_ITENS = ?,
                                   IDSAFRA_ITENS = ?,
                                   IDSOCIO = ?,
                                   IDCIDADEENTREGA = ?,
                                   DISTANCIAENTREGA = ?
                             WHERE IDPEDIDOMULTISELECAO = ?"
                    , param.ToArray())) > 0;
                default:
                    return true;
            }

        }

        /// <summary>
        /// Text read when the repository is constructed: the value under the 'Descricao' key of the
        /// key/value attribute on DCEnums.Procedures.SP_LOCALPORUSUARIO.
        /// </summary>
        private string SP_LOCALPORUSUARIO = com.pelnedex.crm.utils.enuns.Attributes.KeyValueAttribute
            .GetFirst("Descricao", DCEnums.Procedures.SP_LOCALPORUSUARIO)
            .GetValue<string>();

        /// <summary>
        /// Makes sure TEMP_PRODUTOSVIGENTESPORUSUARIO holds the products the user may sell today.
        /// It stores one row per product, price-table item and payment condition in force, or
        /// merged rows when only one price table applies. An existing table is kept when the user
        /// flag allows it or when it has rows for a relevant branch. Otherwise the table is dropped
        /// and rebuilt by one multi-statement script. idFilial and idLocal default to -1, meaning
        /// 'not given'. Returns true when the table is kept, and otherwise the script's result.
        /// </summary>
        internal async Task<bool> CriaTabelaTemporariaProdutosVigentesPorUsuario_Revamp_Async(long idFilial = -1, long idLocal = -1)
        {
            // RECEBERDADOSMULTISELECAO equal to 1 for the user from MobileContext, read on the
            // DCConnectionSinc connection, marks a user whose existing table is reused without any
            // branch check. Any other value counts as false.
            bool isReceberDadosMultiSelecao = DCConnectionSinc.GetConnectionSinc().ExecuteScalar<int>("SELECT RECEBERDADOSMULTISELECAO FROM USUARIO WHERE IDUSUARIO = ?", MobileContext.Instance.getIdUsuario()) == 1;

            // Early exit for such a user: an existing table is reused even if it was built for
            // another branch. A missing table still falls through to the build below.
            if (isReceberDadosMultiSelecao && await DCUtils.TabelaBancoExisteAsync("TEMP_PRODUTOSVIGENTESPORUSUARIO")) return true;

            // Per-table pricing is on only when the parameter
            // HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO equals the exact string
            // "1". Any other value, or an exception while reading it, leaves it false. When it is
            // on, a rebuild always uses the per-condition body.
            bool HabilitarPrecosPorTabela = false;
            try
            {
                if ("1".Equals(DCParametro.getParameterValue("HABILITAR_PRECOS_POR_TABELA_E_CONDICAO_PEDIDO_MULTI_SELECAO")))
                {
                    HabilitarPrecosPorTabela = true;
                }
            }
            catch { }

            // An existing table survives only if it has rows for the branch in MobileContext or
            // for the requested idFilial. Example: with context branch 3 and a table filled for
            // branch 7, a call with idFilial 7 keeps the table because the second check is true. A
            // call with idFilial -1 drops it and rebuilds for branch 3. An empty table fails both
            // checks and is rebuilt as well.
            if (await DCUtils.TabelaBancoExisteAsync("TEMP_PRODUTOSVIGENTESPORUSUARIO"))
            {//Se existe a tabela ok
                // mas se por acaso o celular de teste der outro pedido .
                var listOptions = Select<int>($"SELECT DISTINCT 1 FROM TEMP_PRODUTOSVIGENTESPORUSUARIO WHERE IDFILIAL = {MobileContext.Instance.getIdFilial()}");
                // '?.Count > 0' is false both for an empty list and for a null one, because a
                // lifted comparison with null is false.
                bool filialDoProdutoIgualFilialDoVedendor = listOptions?.Count > 0;

                // notEqual starts as the context-branch result. When idFilial is -1 or equals the
                // context branch, the two checks agree and a single positive result keeps the
                // table.
                var notEqual = filialDoProdutoIgualFilialDoVedendor;
                if (idFilial != -1 && idFilial != MobileContext.Instance.getIdFilial())
                {
                    var listOptions2 = Select<int>($"SELECT DISTINCT 1 FROM TEMP_PRODUTOSVIGENTESPORUSUARIO WHERE IDFILIAL = {idFilial}");
                    notEqual = listOptions2?.Count > 0;
                }

                // Drop only when neither branch has rows. Once the table is dropped, the existence
                // check below is false and the rebuild runs.
                if (!filialDoProdutoIgualFilialDoVedendor && !notEqual)
                {
                    DCUtils.Executa("DROP TABLE TEMP_PRODUTOSVIGENTESPORUSUARIO", null, false);
                }
            }

            // Reached when the table never existed or has just been dropped.
            if (!await DCUtils.TabelaBancoExisteAsync("TEMP_PRODUTOSVIGENTESPORUSUARIO"))
            {
                // Ids of the price conditions (CONDICAOTABELAPRECO links) in force today through
                // any of four routes: linked to a user, to a user's region, to a user's branch
                // (only the branch in MobileContext) or to a user's site. Each route needs today's
                // date inside every validity window it touches, and a null end date counts as open
                // through COALESCE(end, CURRENT_DATE). The list only decides whether any condition
                // exists.
                var listCondicoes = Select<int>($@"SELECT CTU.IDCONDICAOTABELAPRECO
                                            FROM CONDICAOTABELAPRECOUSUARIO CTU
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                          UNION
                                          SELECT CTR.IDCONDICAOTABELAPRECO
                                            FROM CONDICAOTABELAPRECOREGIAO CTR
                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                          UNION
                                          SELECT CTF.IDCONDICAOTABELAPRECO
                                            FROM CONDICAOTABELAPRECOFILIAL CTF
                                           INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = CTF.IDFILIAL
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND UF.IDFILIAL = {MobileContext.Instance.getIdFilial()}
                                          UNION
                                          SELECT CTL.IDCONDICAOTABELAPRECO
                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                           INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))");

                // Gate for the indexes and the INSERT. With no condition at all, the script below
                // only creates the empty table.
                var existeCondicoesParaUsuario = listCondicoes?.Count > 0;

                // IDTEMP_PRODUTOSVIGENTESPORUSUARIO is declared as an INTEGER primary key, which
                // makes it SQLite's rowid alias. That is why the INSERT below can name [rowid] and
                // feed it NULL to get a new key for each row.
                var createTable =
                    @"CREATE TABLE [TEMP_PRODUTOSVIGENTESPORUSUARIO](
                                                [IDTEMP_PRODUTOSVIGENTESPORUSUARIO] INTEGER NOT NULL,
                                                [IDUSUARIO] NUMERIC(18, 0), 
                                                [IDPRODUTO] NUMERIC(18, 0), 
                                                [IDPRODUTOSUPERIOR] NUMERIC(18, 0), 
                                                [CODIGO] NUMERIC(18, 0), 
                                                [DESCRICAO] NVARCHAR(200), 
                                                [QUANTIDADEFRACAO] NUMERIC(10, 4), 
                                                [IDCLASSEDEPRODUTO] NUMERIC(18, 0), 
                                                [DESCRICAOCLASSEDEPRODUTO] NVARCHAR(80), 
                                                [IDCONDICAODEPAGAMENTO] NUMERIC(18, 0), 
                                                [PERCENTUALCORRECAOCONDICAODEPAGAMENTO] NUMERIC(6, 3), 
                                                [DESCRICAOCONDICAODEPAGAMENTO] NVARCHAR(80), 
                                                [IDTABELADEPRECO] NUMERIC(18, 0), 
                                                [DESCRICAOTABELADEPRECO] NVARCHAR(80), 
                                                [IDITEMTABELADEPRECO] NUMERIC(18, 0), 
                                                [PRECOITEMTABELADEPRECO] NUMERIC(18, 5), 
                                                [PRECOMAXIMOTABELADEPRECO] NUMERIC(18, 5), 
                                                [PRECOMINIMOITEMTABELADEPRECO] NUMERIC(18, 5), 
                                                [DESCONTOMAXIMOTEMTABELADEPRECO] NUMERIC(6, 3), 
                                                [IDFILIAL] NUMERIC(18, 0), 
                                                [IDLOCAL] NUMERIC(18, 0), 
                                                [MAXIMODIASVENCIMENTO] NUMERIC(4, 0),
                                                [IDFILIAISESTOQUEVENCIDO] VARCHAR(200),
                                                [FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO] NUMERIC(5,0),
                                                CONSTRAINT [sqlite_autoindex_TEMP_PRODUTOSVIGENTESPORUSUARIO_1] PRIMARY KEY ([IDTEMP_PRODUTOSVIGENTESPORUSUARIO]));";

                // With no condition in force, the user sees the message and the script only
                // creates the table. That table has rows for no branch, so the check above drops
                // it and tries again on the next call. The maisDeUmaTabelaVinculadaParaUsuario
                // flag is not reset on this path.
                if (!existeCondicoesParaUsuario)
                {
                    DCUtils.MostraMensagem(string.Empty, "Nenhuma condição de pagamento encontrada para usuário/filial!");
                }
                else
                {
                    // Reset to null before the rebuild. It only becomes true or false when the
                    // table count below runs, so it stays null whenever that count is skipped.
                    ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario = null;
                    // The indexes are created before the INSERT. The INSERT column list ends this
                    // text without a SELECT, and one of the two SELECT bodies below is appended to
                    // make it an INSERT ... SELECT.
                    createTable += @"                     
                                       CREATE INDEX INDEX_GERAL
                                             ON TEMP_PRODUTOSVIGENTESPORUSUARIO (
                                             [IDUSUARIO], 
                                             [IDCLASSEDEPRODUTO], 
                                             [IDFILIAISESTOQUEVENCIDO],
                                             [IDFILIAL], 
                                             [IDLOCAL], 
                                             [DESCRICAO]
                                            ASC);

                                       CREATE INDEX INDEX_IDCONDICAODEPAGAMENTO
                                       ON TEMP_PRODUTOSVIGENTESPORUSUARIO(
                                           [IDCONDICAODEPAGAMENTO]);
                                       
                                       CREATE INDEX IDX_IDCLASSEDEPRODUTO
                                       ON TEMP_PRODUTOSVIGENTESPORUSUARIO(
                                           [IDCLASSEDEPRODUTO]);
                                       
                                       CREATE INDEX IDX_IDUSUARIO
                                       ON TEMP_PRODUTOSVIGENTESPORUSUARIO(
                                           [IDUSUARIO]);
                                       
                                       CREATE INDEX INDEX_IDFILIAL
                                       ON TEMP_PRODUTOSVIGENTESPORUSUARIO(
                                           [IDFILIAL]);                                       

                                       
                                       CREATE INDEX IDX_GERAL2
                                       ON TEMP_PRODUTOSVIGENTESPORUSUARIO(
                                           [IDUSUARIO], 
                                           [IDFILIAL], 
                                           [IDCONDICAODEPAGAMENTO]);

              INSERT INTO [TEMP_PRODUTOSVIGENTESPORUSUARIO]([rowid],
                                         IDUSUARIO,
                                         IDPRODUTO,
                                         IDPRODUTOSUPERIOR,
                                         CODIGO,
                                         DESCRICAO,
                                         QUANTIDADEFRACAO,
                                         IDCLASSEDEPRODUTO,
                                         DESCRICAOCLASSEDEPRODUTO,
                                         IDCONDICAODEPAGAMENTO,
                                         PERCENTUALCORRECAOCONDICAODEPAGAMENTO,
                                         DESCRICAOCONDICAODEPAGAMENTO,
                                         IDTABELADEPRECO,
                                         DESCRICAOTABELADEPRECO,
                                         IDITEMTABELADEPRECO,
                                         PRECOITEMTABELADEPRECO,
                                         PRECOMAXIMOTABELADEPRECO,
                                         PRECOMINIMOITEMTABELADEPRECO,
                                         DESCONTOMAXIMOTEMTABELADEPRECO,
                                         IDFILIAL,
                                         IDLOCAL,
                                         MAXIMODIASVENCIMENTO,
                                         IDFILIAISESTOQUEVENCIDO,
                                         FINANCIAMENTOOBRIGATORIOCONDICAODEPAGAMENTO) ";
                    // Per-condition body with 24 columns in INSERT order; the leading NULL goes to
                    // [rowid]. CTPUU unions the four condition routes, keeping IDFILIAL only for
                    // the branch route and IDLOCAL only for the site route. PPU holds the
                    // user/product pairs allowed today: products granted one by one, plus every
                    // product of a class granted with no product. Both parts drop products whose
                    // sale unit is 'N/A' or that are inactive, where a null ATIVO counts as
                    // active. The final WHERE keeps a row only when the condition link, the price
                    // table and the item are each in force today.
                    string instruction = $@"SELECT NULL,
                                        U.IDUSUARIO,
                                        P.IDPRODUTO,
                                        P.IDPRODUTOSUPERIOR,
                                        P.CODIGO,
                                        P.DESCRICAO,
                                        P.QUANTIDADEFRACAO,
                                        CP.IDCLASSEDEPRODUTO,
                                        CP.DESCRICAO AS DESCRICAOCLASSEDEPRODUTO,
                                        CDP.IDCONDICAODEPAGAMENTO,
                                        CDP.PERCENTUALCORRECAO AS PERCENTUALCORRECAOCONDICAODEPAGAMENTO,
                                        CDP.DESCRICAO AS DESCRICAOCONDICAODEPAGAMENTO,
                                        TP.IDTABELADEPRECO,
                                        TP.DESCRICAO AS DESCRICAOTABELADEPRECO,
                                        ITP.IDITEMTABELADEPRECO,
                                        ITP.PRECO AS PRECOITEMTABELADEPRECO,
                                        ITP.PRECOMAXIMO AS PRECOMAXIMOTABELADEPRECO,
                                        ITP.PRECOMINIMO AS PRECOMINIMOITEMTABELADEPRECO,
                                        ITP.DESCONTOMAXIMO AS DESCONTOMAXIMOTEMTABELADEPRECO,
                                        CTPUU.IDFILIAL,
                                        CTPUU.IDLOCAL,
                                        PCPX.MAXIMODIASVENCIMENTO,
                                        VFX.IDFILIAISESTOQUEVENCIDO,
                                        CDP.FINANCIAMENTOOBRIGATORIO

                                    FROM (SELECT U.IDUSUARIO, CTU.IDCONDICAOTABELAPRECO, NULL as IDFILIAL, NULL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOUSUARIO CTU
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                          UNION
                                          SELECT U.IDUSUARIO, CTR.IDCONDICAOTABELAPRECO, NULL as IDFILIAL, NULL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOREGIAO CTR
                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                          UNION
                                          SELECT U.IDUSUARIO, CTF.IDCONDICAOTABELAPRECO, CTF.IDFILIAL AS IDFILIAL, NULL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOFILIAL CTF
                                           INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = CTF.IDFILIAL
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND UF.IDFILIAL = {MobileContext.Instance.getIdFilial()}
                                          UNION
                                          SELECT U.IDUSUARIO, CTL.IDCONDICAOTABELAPRECO, NULL as IDFILIAL, CTL.IDLOCAL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                           INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))) CTPUU
                                   INNER JOIN USUARIO U ON U.IDUSUARIO = CTPUU.IDUSUARIO
                                   INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDCONDICAOTABELAPRECO = CTPUU.IDCONDICAOTABELAPRECO
                                   INNER JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                                   INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
                                   INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                                   INNER JOIN PRODUTO P ON P.IDPRODUTO = ITP.IDPRODUTO
                                   INNER JOIN (SELECT DISTINCT UP.IDUSUARIO,
                                                               P.IDPRODUTO
                                                 FROM USUARIOPRODUTO UP
                                                 LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                                                 LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                INNER JOIN PRODUTO P USING(IDPRODUTO)
                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                                WHERE UM.SIGLA <> 'N/A'
                                                  AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                                  AND COALESCE(P.ATIVO, 1) = 1
                                               UNION
                                               SELECT DISTINCT UP.IDUSUARIO,
                                                               P.IDPRODUTO
                                                 FROM USUARIOPRODUTO UP
                                                INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                           AND UP.IDPRODUTO IS NULL
                                                 LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                                 LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = UP.IDPRODUTO
                                                                           
                                                WHERE UM.SIGLA <> 'N/A'
                                                  AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                                  AND COALESCE(P.ATIVO, 1) = 1
                                                  AND UP1.IDUSUARIOPRODUTO IS NULL
                                                  AND COALESCE(CDP.ATIVO, 1) = 1) PPU ON PPU.IDPRODUTO = P.IDPRODUTO
                                                                                     AND PPU.IDUSUARIO = U.IDUSUARIO
                                    LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                    LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
 
                                   LEFT JOIN (SELECT MAX(COALESCE(DIASDEVENCIMENTO, julianday(DATAVENCIMENTO) - julianday('now'))) AS MAXIMODIASVENCIMENTO, IDCONDICAODEPAGAMENTO FROM PRAZOCONDICAODEPAGAMENTO GROUP BY IDCONDICAODEPAGAMENTO) PCPX ON PCPX.IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO   
                                   LEFT JOIN (SELECT DISTINCT
                                                     GROUP_CONCAT(VF.IDFILIAL) AS IDFILIAISESTOQUEVENCIDO, ES.IDPRODUTO, ES.IDCONDICAODEPAGAMENTO
                                                    FROM USUARIOFILIAL VF 
                                                   INNER JOIN FILIAL F USING(IDFILIAL)
                                                   INNER JOIN LOCAL L USING(IDLOCAL)
                                                   INNER JOIN PARCEIRO PA ON (PA.IDPARCEIRO = F.IDPARCEIRO)
                                                   INNER JOIN EMPRESA E ON (E.IDPARCEIRO = PA.IDPARCEIRO)
                                                   INNER JOIN ESTOQUE ES ON (VF.IDFILIAL = ES.IDFILIAL AND
                                                                             ES.DATAVENCIMENTO IS NOT NULL AND ES.DATAVENCIMENTO < CURRENT_DATE)  
                                                   WHERE VF.IDUSUARIO = {MobileContext.Instance.getIdUsuario()}
                                                     AND VF.IDFILIAL = {MobileContext.Instance.getIdFilial()}
                                                     AND COALESCE(L.ATIVO, 1) = 1
                                                     AND L.ELIMINADO = 0                  
                                                   GROUP BY ES.IDPRODUTO, ES.IDCONDICAODEPAGAMENTO
                                                   ) VFX ON VFX.IDPRODUTO = P.IDPRODUTO AND VFX.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO 


                                   WHERE CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                                     AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                                     AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))";



                    // Single-table body with the same joins and filters. The payment-condition
                    // columns are fixed here (-1 for the id, NULL for the rest), and DISTINCT
                    // merges rows that become equal. A table item reached through conditions 10
                    // and 11 is therefore stored once when its other columns match. VFX joins both
                    // bodies: per product and condition, it concatenates the context branch id
                    // once for each stock row whose DATAVENCIMENTO is already past. PCPX is joined
                    // in both, but its longest-term value is only output by the per-condition
                    // body.
                    string instructionTodosProdutos = $@"SELECT DISTINCT NULL,
                                                   U.IDUSUARIO,
                                                   P.IDPRODUTO,
                                                   P.IDPRODUTOSUPERIOR,
                                                   P.CODIGO,
                                                   P.DESCRICAO,
                                                   P.QUANTIDADEFRACAO,
                                                   CP.IDCLASSEDEPRODUTO,
                                                   CP.DESCRICAO AS DESCRICAOCLASSEDEPRODUTO,
                                                   -1 AS IDCONDICAODEPAGAMENTO,
                                                   NULL AS PERCENTUALCORRECAOCONDICAODEPAGAMENTO,
                                                   NULL AS DESCRICAOCONDICAODEPAGAMENTO,
                                                   TP.IDTABELADEPRECO,
                                                   TP.DESCRICAO AS DESCRICAOTABELADEPRECO,
                                                   ITP.IDITEMTABELADEPRECO,
                                                   ITP.PRECO AS PRECOITEMTABELADEPRECO,
                                                   ITP.PRECOMAXIMO AS PRECOMAXIMOTABELADEPRECO,
                                                   ITP.PRECOMINIMO AS PRECOMINIMOITEMTABELADEPRECO,
                                                   ITP.DESCONTOMAXIMO AS DESCONTOMAXIMOTEMTABELADEPRECO,
                                                   CTPUU.IDFILIAL,
                                                   CTPUU.IDLOCAL,
                                                   NULL AS MAXIMODIASVENCIMENTO,
                                                   VFX.IDFILIAISESTOQUEVENCIDO,
                                                   NULL AS FINANCIAMENTOOBRIGATORIO

                                    FROM (SELECT U.IDUSUARIO, CTU.IDCONDICAOTABELAPRECO, NULL as IDFILIAL, NULL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOUSUARIO CTU
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                          UNION
                                          SELECT U.IDUSUARIO, CTR.IDCONDICAOTABELAPRECO, NULL as IDFILIAL, NULL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOREGIAO CTR
                                           INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                          UNION
                                          SELECT U.IDUSUARIO, CTF.IDCONDICAOTABELAPRECO, CTF.IDFILIAL AS IDFILIAL, NULL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOFILIAL CTF
                                           INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = CTF.IDFILIAL
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND UF.IDFILIAL = {MobileContext.Instance.getIdFilial()}
                                          UNION
                                          SELECT U.IDUSUARIO, CTL.IDCONDICAOTABELAPRECO, NULL as IDFILIAL, CTL.IDLOCAL AS IDLOCAL
                                            FROM CONDICAOTABELAPRECOLOCAL CTL
                                           INNER JOIN LOCAL L ON L.IDLOCAL = CTL.IDLOCAL
                                           INNER JOIN USUARIOLOCAL UL ON UL.IDLOCAL = CTL.IDLOCAL
                                           INNER JOIN USUARIO U ON U.IDUSUARIO = UL.IDUSUARIO
                                           WHERE CURRENT_DATE BETWEEN DATE(CTL.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTL.DATAFIMVIGENCIA, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                             AND CURRENT_DATE BETWEEN DATE(UL.DATAINICIOVIGENCIA) AND DATE(COALESCE(UL.DATAFIMVIGENCIA, CURRENT_DATE))) CTPUU
                                   INNER JOIN USUARIO U ON U.IDUSUARIO = CTPUU.IDUSUARIO
                                   INNER JOIN CONDICAOTABELAPRECO CTP ON CTP.IDCONDICAOTABELAPRECO = CTPUU.IDCONDICAOTABELAPRECO
                                   INNER JOIN CONDICAODEPAGAMENTO CDP ON CDP.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO
                                   INNER JOIN TABELADEPRECO TP ON TP.IDTABELADEPRECO = CTP.IDTABELADEPRECO
                                   INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                                   INNER JOIN PRODUTO P ON P.IDPRODUTO = ITP.IDPRODUTO
                                   INNER JOIN (SELECT DISTINCT UP.IDUSUARIO,
                                                               P.IDPRODUTO
                                                 FROM USUARIOPRODUTO UP
                                                 LEFT JOIN PRODUTOCLASSE PC USING(IDPRODUTO)
                                                 LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                INNER JOIN PRODUTO P USING(IDPRODUTO)
                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                                WHERE UM.SIGLA <> 'N/A'
                                                  AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                                  AND COALESCE(P.ATIVO, 1) = 1
                                               UNION
                                               SELECT DISTINCT UP.IDUSUARIO,
                                                               P.IDPRODUTO
                                                 FROM USUARIOPRODUTO UP
                                                INNER JOIN PRODUTOCLASSE PC ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                           AND UP.IDPRODUTO IS NULL
                                                 LEFT JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                INNER JOIN PRODUTO P ON P.IDPRODUTO = PC.IDPRODUTO
                                                INNER JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDAVENDA
                                                 LEFT JOIN USUARIOPRODUTO UP1 ON UP1.IDPRODUTO = UP.IDPRODUTO
                                                                             
                                                WHERE UM.SIGLA <> 'N/A'
                                                  AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND DATE(COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE))
                                                  AND COALESCE(P.ATIVO, 1) = 1
                                                  AND UP1.IDUSUARIOPRODUTO IS NULL
                                                  AND COALESCE(CDP.ATIVO, 1) = 1) PPU ON PPU.IDPRODUTO = P.IDPRODUTO
                                                                                     AND PPU.IDUSUARIO = U.IDUSUARIO
                                    LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                    LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
 
                                   LEFT JOIN (SELECT MAX(COALESCE(DIASDEVENCIMENTO, julianday(DATAVENCIMENTO) - julianday('now'))) AS MAXIMODIASVENCIMENTO, IDCONDICAODEPAGAMENTO FROM PRAZOCONDICAODEPAGAMENTO GROUP BY IDCONDICAODEPAGAMENTO) PCPX ON PCPX.IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO   
                                   LEFT JOIN (SELECT DISTINCT
                                                     GROUP_CONCAT(VF.IDFILIAL) AS IDFILIAISESTOQUEVENCIDO, ES.IDPRODUTO, ES.IDCONDICAODEPAGAMENTO
                                                    FROM USUARIOFILIAL VF 
                                                   INNER JOIN FILIAL F USING(IDFILIAL)
                                                   INNER JOIN LOCAL L USING(IDLOCAL)
                                                   INNER JOIN PARCEIRO PA ON (PA.IDPARCEIRO = F.IDPARCEIRO)
                                                   INNER JOIN EMPRESA E ON (E.IDPARCEIRO = PA.IDPARCEIRO)
                                                   INNER JOIN ESTOQUE ES ON (VF.IDFILIAL = ES.IDFILIAL AND
                                                                             ES.DATAVENCIMENTO IS NOT NULL AND ES.DATAVENCIMENTO < CURRENT_DATE)  
                                                   WHERE VF.IDUSUARIO = {MobileContext.Instance.getIdUsuario()}
                                                     AND VF.IDFILIAL = {MobileContext.Instance.getIdFilial()}
                                                     AND COALESCE(L.ATIVO, 1) = 1
                                                     AND L.ELIMINADO = 0                  
                                                   GROUP BY ES.IDPRODUTO, ES.IDCONDICAODEPAGAMENTO
                                                   ) VFX ON VFX.IDPRODUTO = P.IDPRODUTO AND VFX.IDCONDICAODEPAGAMENTO = CTP.IDCONDICAODEPAGAMENTO 


                                   WHERE CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                                     AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                                     AND CURRENT_DATE BETWEEN DATE(ITP.DATAINICIOVIGENCIA) AND DATE(COALESCE(ITP.DATAFIMVIGENCIA, CURRENT_DATE))";

                    // The table count runs only when per-table pricing is off and both idFilial
                    // and idLocal are given. CriaTabelaTemporariaProdutosAsync passes -1 for
                    // idFilial, so builds started there always take the per-condition body.
                    if (!HabilitarPrecosPorTabela && idFilial != -1 && idLocal != -1)
                    {
                        //Obter a quantidade de tabelas vinculadas para o usuario para a filial .
                        var query = $@"SELECT COUNT(DISTINCT TP.IDTABELADEPRECO) AS COUNT 
                                                                       FROM TABELADEPRECO TP
                                                                      INNER JOIN CONDICAOTABELAPRECO CTP USING(IDTABELADEPRECO)
                                                                      INNER JOIN CONDICAODEPAGAMENTO CDP USING (IDCONDICAODEPAGAMENTO)
                                                                      INNER JOIN PRAZOCONDICAODEPAGAMENTO PCP ON PCP.IDCONDICAODEPAGAMENTO = CDP.IDCONDICAODEPAGAMENTO AND (COALESCE(PCP.DATAVENCIMENTO, CURRENT_DATE) >= CURRENT_DATE) 
                                                                      WHERE CURRENT_DATE BETWEEN DATE(CTP.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTP.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                        AND CURRENT_DATE BETWEEN DATE(TP.DATAINICIOVIGENCIA) AND DATE(COALESCE(TP.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                        AND IDCONDICAOTABELAPRECO IN (SELECT CTU.IDCONDICAOTABELAPRECO
                                                                               FROM CONDICAOTABELAPRECOUSUARIO CTU
                                                                              INNER JOIN USUARIO U ON U.IDUSUARIO = CTU.IDUSUARIO
                                                                              WHERE CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                AND CURRENT_DATE BETWEEN DATE(CTU.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTU.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                             UNION
                                                                             SELECT CTR.IDCONDICAOTABELAPRECO
                                                                               FROM CONDICAOTABELAPRECOREGIAO CTR
                                                                              INNER JOIN USUARIOREGIAO UR ON UR.IDREGIAO = CTR.IDREGIAO
                                                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UR.IDUSUARIO
                                                                              WHERE CURRENT_DATE BETWEEN DATE(CTR.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                AND CURRENT_DATE BETWEEN DATE(UR.DATAINICIOVIGENCIA) AND DATE(COALESCE(UR.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                             UNION
                                                                             SELECT CTF.IDCONDICAOTABELAPRECO
                                                                               FROM CONDICAOTABELAPRECOFILIAL CTF
                                                                              INNER JOIN USUARIOFILIAL UF ON UF.IDFILIAL = CTF.IDFILIAL
                                                                              INNER JOIN USUARIO U ON U.IDUSUARIO = UF.IDUSUARIO
                                                                              WHERE CURRENT_DATE BETWEEN DATE(CTF.DATAINICIOVIGENCIA) AND DATE(COALESCE(CTF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                AND CURRENT_DATE BETWEEN DATE(UF.DATAINICIOVIGENCIA) AND DATE(COALESCE(UF.DATAFIMVIGENCIA, CURRENT_DATE))
                                                                                AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIAVENDEDOR) AND DATE(COALESCE(U.DATAFIMVIGENCIAVENDEDOR, CURRENT_DATE))
                                                                                AND (CTF.IDFILIAL IS NULL OR CTF.IDFILIAL = {idFilial}))";

                        // Counts the distinct price tables in force today whose conditions have at
                        // least one term with no fixed due date or with one not yet past. Only the
                        // user, region and branch routes are counted. The branch route here
                        // accepts a null branch or the requested idFilial rather than the context
                        // branch, and the site route is not counted.
                        var tabelasVinculadasParaUsuarioQtd = ExecuteScalar<int>(query);
                        // The result is written to the static flag on
                        // ItemPedidoMultiSelecaoRepository: true when more than one table applies.
                        // For example, two tables give true and the per-condition body. One table,
                        // or none, gives false and the merged single-table body.
                        ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario = tabelasVinculadasParaUsuarioQtd > 1;
                        // GetValueOrDefault reads the flag just set, and false selects the merged
                        // body.
                        if (!ItemPedidoMultiSelecaoRepository.maisDeUmaTabelaVinculadaParaUsuario.GetValueOrDefault() && !HabilitarPrecosPorTabela)
                        {
                            createTable += instructionTodosProdutos;
                        }
                        else
                        {
                            createTable += instruction;
                        }
                    }
                    else
                    {
                        // Per-table pricing is on, or idFilial or idLocal was not given. The flag
                        // stays null and rows are kept per condition.
                        createTable += instruction;
                    }
                }

                // Runs the CREATE TABLE, the indexes and the INSERT ... SELECT as one
                // multi-statement call. Its boolean becomes the method's result.
                return await DCUtils.ExecutaMultiAsync(createTable);
            }
            // The existing table was kept, so nothing is rebuilt.
            return true;
        }

        /// <summary>
        /// Creates TEMP_CLASSESQUEOVENDEDORPODEVENDER from the given classes the first time only.
        /// Once the table exists the argument is ignored, and its earlier rows stay because nothing
        /// here clears or refreshes them.
        /// </summary>
        internal async Task CriaTabelaTemporariaClassesQueOVendedorPodeVenderAsync(IEnumerable<ClasseDeProduto> listClasseDeProduto)
        {
            if (!await DCUtils.TabelaBancoExisteAsync(nameof(TEMP_CLASSESQUEOVENDEDORPODEVENDER)))
            {
                // Lazy projection that copies the seven class fields. It is only enumerated when
                // InsertAll runs, after CreateTable.
                var listaTemp = listClasseDeProduto.Select(s => new TEMP_CLASSESQUEOVENDEDORPODEVENDER()
                {
                    idClasseDeProduto = s.idClasseDeProduto,
                    idClasseDeProdutoSuperior = s.idClasseDeProdutoSuperior,
                    codigo = s.codigo,
                    descricao = s.descricao,
                    ativo = s.ativo,
                    nivel = s.nivel,
                    quant = s.quant
                });
                // CreateTable builds the table from the TEMP_CLASSESQUEOVENDEDORPODEVENDER type's
                // mapping on the synchronous connection. InsertAll's true argument runs all the
                // inserts in one transaction.
                MobileConnection.connection.CreateTable<TEMP_CLASSESQUEOVENDEDORPODEVENDER>();
                MobileConnection.connection.InsertAll(listaTemp, true);
            }
        }

        /// <summary>
        /// The service date of the order's attendance when the class has a price table valid on
        /// it; otherwise the earliest later date from which a table of the class is valid (the
        /// smallest start of validity after it). Null when the order has no attendance date or no
        /// table of the class becomes valid; the billing site and the delivery branch's site come
        /// with the call but the dates do not depend on them.
        /// </summary>
        public async Task<DateTime?> getDtAtendimentoValidaOuMenorDtAtendimentoAsync(long idPedidoMultiSelecao, long idClasse, long idLocalFaturamento, long idLocalFilialEntrega)
        {
            // The INNER JOIN with ATENDIMENTO means that an order without an attendance, or a key
            // with no order, yields no row. The nullable cast then makes FirstOrDefault return
            // null instead of a default date. DATAINICIO is read back through
            // PedidoMultiSelecao.dataInicio.
            DateTime? dataAtendimento = (await SelectAsync<PedidoMultiSelecao>(@"SELECT A.DATAINICIO AS DATAINICIO
                                                                                   FROM PEDIDOMULTISELECAO PMS
                                                                                  INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = PMS.IDATENDIMENTO
                                                                                  WHERE PMS.IDPEDIDOMULTISELECAO = ?", idPedidoMultiSelecao))
                                         .Select(p => (DateTime?)p.dataInicio).FirstOrDefault();

            // A default DateTime, meaning no usable stored value, is treated the same as a missing
            // date.
            if (dataAtendimento == null || dataAtendimento.Value == default(DateTime))
                return null;

            // The time of day is dropped so that both checks below compare whole days.
            DateTime data = dataAtendimento.Value.Date;
            // When TabelaPrecoRepository finds any active table for the class on that day, the
            // attendance day itself is the answer and the search below is skipped.
            if ((await com.pelnedex.crm.arquitetura.repository.tabelapreco.TabelaPrecoRepository.Instance.listaTabelaDePrecosAtivaParaClasseAsync(idClasse, data)).Count > 0)
                return data;

            // Recursive CTE that collects the class and all its descendants through
            // IDCLASSEDEPRODUTOSUPERIOR. UNION, unlike UNION ALL, drops rows already seen, so a
            // loop in the hierarchy stops. The outer query takes the smallest start among the
            // current business group's tables that have an item of any collected class. Each such
            // table must start strictly after the attendance day and not end before it starts.
            // Example: attendance on day D, with tables starting D+3 and D+10, gives D+3.
            string sql = @"WITH RECURSIVE SUBCLASSES(IDCLASSEDEPRODUTO) AS (
                               SELECT ?
                               UNION
                               SELECT C.IDCLASSEDEPRODUTO
                                 FROM CLASSEDEPRODUTO C
                                INNER JOIN SUBCLASSES S ON C.IDCLASSEDEPRODUTOSUPERIOR = S.IDCLASSEDEPRODUTO)
                           SELECT MIN(DATE(TP.DATAINICIOVIGENCIA)) AS DATAINICIO
                             FROM TABELADEPRECO TP
                            INNER JOIN ITEMTABELADEPRECO ITP ON ITP.IDTABELADEPRECO = TP.IDTABELADEPRECO
                            INNER JOIN PRODUTOCLASSE PCL ON PCL.IDPRODUTO = ITP.IDPRODUTO
                            INNER JOIN SUBCLASSES S ON S.IDCLASSEDEPRODUTO = PCL.IDCLASSEDEPRODUTO
                            WHERE TP.IDGRUPOEMPRESARIAL = ?
                              AND DATE(TP.DATAINICIOVIGENCIA) > DATE(?)
                              AND (TP.DATAFIMVIGENCIA IS NULL OR DATE(TP.DATAFIMVIGENCIA) >= DATE(TP.DATAINICIOVIGENCIA))";
            // Arguments bind in placeholder order: class, business group, day. MIN over no rows
            // still returns one row with a NULL DATAINICIO, which the code reads as the default
            // DateTime.
            DateTime menorData = (await SelectAsync<PedidoMultiSelecao>(sql, new object[] { idClasse, MobileContext.Instance.getIdGrupoEmpresarial(), data }))
                                 .Select(p => p.dataInicio).FirstOrDefault();

            // A default value means no later table was found, and the method then returns null.
            if (menorData != default(DateTime))
                return menorData.Date;
            return null;
        }

        /// <summary>
        /// The billing site itself when a payment term of that site and delivery branch is in
        /// force on the date (bounds compared as dd/MM/yyyy text, as the order's term lookup
        /// does); null otherwise.
        /// </summary>
        public async Task<com.pelnedex.crm.domain.local.Local> getLocalFaturamentoValidoParaCondicaoDePagamentoAsync(long idLocalFaturamento, long idFilialEntrega, DateTime dataAtendimento)
        {
            // Returns the LOCAL row only when EXISTS finds a payment condition linked to this
            // billing site and branch through CONDICAOPAGAMENTOFILIAL whose validity covers the
            // day. A null start or end counts as open. No match, or no such site, gives null.
            String sql = @"SELECT L.*
                             FROM LOCAL L
                            WHERE L.IDLOCAL = ?
                              AND EXISTS (SELECT 1
                                            FROM CONDICAODEPAGAMENTO CP
                                           INNER JOIN CONDICAOPAGAMENTOFILIAL CPF ON CPF.IDCONDICAOPAGAMENTO = CP.IDCONDICAODEPAGAMENTO
                                           WHERE CPF.IDLOCALFATURAMENTO = L.IDLOCAL
                                             AND CPF.IDFILIAL = ?
                                             AND (CP.DATAINICIOVIGENCIA IS NULL OR ? >= CP.DATAINICIOVIGENCIA)
                                             AND (CP.DATAFIMVIGENCIA IS NULL OR ? <= CP.DATAFIMVIGENCIA))";
            // The '/' in a .NET custom date format is the current culture's date separator, so the
            // text follows the device culture.
            string data = dataAtendimento.ToString("dd/MM/yyyy");
            // The same day text is bound twice, once for the start bound and once for the end
            // bound.
            return (await SelectAsync<com.pelnedex.crm.domain.local.Local>(sql, idLocalFaturamento, idFilialEntrega, data, data)).FirstOrDefault();
        }

        /// <summary>
        /// Rebuilds TEMP_CLASSEDEPRODUTO (IDCLASSEDEPRODUTO, DESCRICAO) with the classes of the
        /// products the seller may sell today, read from TEMP_PRODUTOSVIGENTESPORUSUARIO (built
        /// first when missing, for the billing local when one is given). CONSULTA_SIMILARIDADE
        /// keeps the products whose superior product is idProduto, CONSULTA_PRODUTO_UNICO the
        /// product idProduto itself; a non-empty descricao keeps products whose description
        /// contains it. Returns false when the products table could not be built.
        /// </summary>
        internal async Task<bool> CriaTabelaTemporariaProdutosAsync(long? idLocalFaturamento, long idProduto, string descricao, string tipoConsulta)
        {
            // Builds or keeps the products table first, passing idFilial -1, so the table-count
            // path there is skipped. A false result from that build stops this method.
            if (!await CriaTabelaTemporariaProdutosVigentesPorUsuario_Revamp_Async(-1, idLocalFaturamento ?? -1))
                return false;

            // The first argument is the user for 'T.IDUSUARIO = ?'. Each filter below appends its
            // value in the same order as its placeholder appears in filtro.
            List<object> args = new List<object> { MobileContext.Instance.getIdUsuario() };
            string filtro = "";
            // Exact, case-sensitive match on tipoConsulta. Any other value adds no product filter,
            // so the classes of all the user's products are kept.
            if ("CONSULTA_SIMILARIDADE".Equals(tipoConsulta))
            {
                filtro += " AND T.IDPRODUTOSUPERIOR = ?";
                args.Add(idProduto);
            }
            else if ("CONSULTA_PRODUTO_UNICO".Equals(tipoConsulta))
            {
                filtro += " AND T.IDPRODUTO = ?";
                args.Add(idProduto);
            }
            // Both null and empty skip the description filter.
            if (!string.IsNullOrEmpty(descricao))
            {
                filtro += " AND T.DESCRICAO LIKE ?";
                // Wrapped in % for a substring match. SQLite's LIKE ignores case only for ASCII
                // letters, and any % or _ in descricao also acts as a wildcard.
                args.Add("%" + descricao + "%");
            }

            // Dropped and recreated on every call, so no class from an earlier search survives.
            // CREATE TABLE ... AS SELECT takes its two columns from the aliases and creates no key
            // or index.
            DCUtils.Executa("DROP TABLE IF EXISTS TEMP_CLASSEDEPRODUTO", null, false);
            // DISTINCT collapses the per-condition and per-item rows of
            // TEMP_PRODUTOSVIGENTESPORUSUARIO to one row per class id and description. Products
            // without a class are left out.
            DCUtils.Executa(@"CREATE TABLE TEMP_CLASSEDEPRODUTO AS
                              SELECT DISTINCT T.IDCLASSEDEPRODUTO AS IDCLASSEDEPRODUTO, T.DESCRICAOCLASSEDEPRODUTO AS DESCRICAO
                                FROM TEMP_PRODUTOSVIGENTESPORUSUARIO T
                               WHERE T.IDUSUARIO = ?
                                 AND T.IDCLASSEDEPRODUTO IS NOT NULL" + filtro, args.ToArray(), false);
            // Reached once both statements have been issued; their outcome does not change the
            // result.
            return true;
        }

        /// <summary>
        /// Deletes every row of the three order tables, with no filter by order, attendance or
        /// user. Due dates and items are deleted before headers, the same child-first order the
        /// Excluir methods keep.
        /// </summary>
        public void LimparTemp()
        {
            DCUtils.Executa(@"DELETE FROM PEDIDOMULTISELECAOVENCIMENTO");
            DCUtils.Executa(@"DELETE FROM ITEMPEDIDOMULTISELECAO");
            DCUtils.Executa(@"DELETE FROM PEDIDOMULTISELECAO");
        }

        /// <summary>
        /// Deletes one order. Its items and due dates are looked up first, then the due-date rows,
        /// the item rows and finally the header are deleted by key. Returns true once all the
        /// deletes have run.
        /// </summary>
        public bool Excluir(PedidoMultiSelecao pedidoMultiSelecao)
        {
            // Both child lists are read before anything is deleted, using the header's key.
            var listItemPedidoMultiSelecao = ItemPedidoMultiSelecaoRepository.Instance.findItensPedidoMultiSelecaoPorId(pedidoMultiSelecao.idPedidoMultiSelecao);
            var listPedidoMultiSelecaoVencimento = PedidoMultiSelecaoVencimentoRepository.Instance.findPedidoVencimentoPorIdPedidoMultiSelecao(pedidoMultiSelecao.idPedidoMultiSelecao);

            foreach (var pedidoVencimento in listPedidoMultiSelecaoVencimento)
            {
                Delete("PEDIDOMULTISELECAOVENCIMENTO",
                 pedidoVencimento.idPedidoMultiSelecaoVencimento, false);
            }

            foreach (var itemPedido in listItemPedidoMultiSelecao)
            {
                Delete("ITEMPEDIDOMULTISELECAO",
                 itemPedido.idItemPedidoMultiSelecao, false);
            }

            // The header goes last, after every due-date and item row of the order.
            Delete("PEDIDOMULTISELECAO",
                 pedidoMultiSelecao.idPedidoMultiSelecao, false);

            return true;
        }

        /// <summary>
        /// Applies the same child-first deletion as Excluir to each id in turn. An empty list
        /// deletes nothing.
        /// </summary>
        public void ExcluirLista(List<long> idsMultiSelecao)
        {
            foreach (var idPedidoMultiSelecao in idsMultiSelecao)
            {
                var listItemPedidoMultiSelecao = ItemPedidoMultiSelecaoRepository.Instance.findItensPedidoMultiSelecaoPorId(idPedidoMultiSelecao);
                var listPedidoMultiSelecaoVencimento = PedidoMultiSelecaoVencimentoRepository.Instance.findPedidoVencimentoPorIdPedidoMultiSelecao(idPedidoMultiSelecao);

                foreach (var pedidoVencimento in listPedidoMultiSelecaoVencimento)
                {
                    Delete("PEDIDOMULTISELECAOVENCIMENTO",
                     pedidoVencimento.idPedidoMultiSelecaoVencimento, false);
                }

                foreach (var itemPedido in listItemPedidoMultiSelecao)
                {
                    Delete("ITEMPEDIDOMULTISELECAO",
                     itemPedido.idItemPedidoMultiSelecao, false);
                }

                Delete("PEDIDOMULTISELECAO",
                     idPedidoMultiSelecao, false);

            }
        }

        /// <summary>
        /// Deletes every order of an attendance, found with findPedidoMultiSelecaoPorIdAtendimento.
        /// The long converts to a non-null long?, so the '= ?' branch is used and orders without an
        /// attendance are not touched. Each order's due dates, items and header are removed in that
        /// order. Returns true once the loop ends, including when no order matched.
        /// </summary>
        public bool ExcluirPorIdAtendimento(long idAtendimento)
        {
            var listPedidoMultiSelecao = findPedidoMultiSelecaoPorIdAtendimento(idAtendimento);
            foreach (var pedidoMultiSelecao in listPedidoMultiSelecao)
            {
                var listItemPedidoMultiSelecao = ItemPedidoMultiSelecaoRepository.Instance.findItensPedidoMultiSelecaoPorId(pedidoMultiSelecao.idPedidoMultiSelecao);
                var listPedidoMultiSelecaoVencimento = PedidoMultiSelecaoVencimentoRepository.Instance.findPedidoVencimentoPorIdPedidoMultiSelecao(pedidoMultiSelecao.idPedidoMultiSelecao);

                foreach (var pedidoVencimento in listPedidoMultiSelecaoVencimento)
                {
                    Delete("PEDIDOMULTISELECAOVENCIMENTO",
                     pedidoVencimento.idPedidoMultiSelecaoVencimento, false);
                }

                foreach (var itemPedido in listItemPedidoMultiSelecao)
                {
                    Delete("ITEMPEDIDOMULTISELECAO",
                     itemPedido.idItemPedidoMultiSelecao, false);
                }

                Delete("PEDIDOMULTISELECAO",
                     pedidoMultiSelecao.idPedidoMultiSelecao, false);
            }
            return true;
        }

        /// <summary>
        /// Row shape with a single string property, str.
        /// </summary>
        public class RetornoStr
        {
            public string str { get; set; }
        }
    }
}
