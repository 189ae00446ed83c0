/*
 * Loads the price list items linked to one PACOTEPLANODEINSUMO, limited to products the signed-in
 * user may see. Each row carries unit values scaled by a rate and the id and location description
 * of a chosen branch. A lazily created shared instance exposes two methods that send the same
 * query: one awaited through SelectAsync and one blocking through Select. Each method builds a
 * positional argument list whose order must match the ? placeholders in its SQL text. Each method
 * reads the user id from MobileContext at call time, and results come back ordered by product
 * description.
 */
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.planoinsumos;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace com.pelnedex.crm.arquitetura.repository.planoinsumos
{
    public partial class ItemListaDePrecoRepository : Repository<ItemListaDePreco>, IRepository<ItemListaDePreco>
    {
        /// <summary>
        /// Backing field for Instance; stays null until Instance is first read.
        /// </summary>
        private static ItemListaDePrecoRepository instance;

        /// <summary>
        /// Returns the one ItemListaDePrecoRepository held in instance, creating it on the first
        /// read and handing back that same object on every later read.
        /// </summary>
        public static ItemListaDePrecoRepository Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ItemListaDePrecoRepository();
                }
                return instance;
            }
        }

        /// <summary>
        /// Returns the active items whose price list is linked to package IDPacotePlanoDeInsumo
        /// through LISTAPRECOPACOTEDEINSUMO. taxa scales each item's VALOR into the calculated and
        /// net unit values, while VALORUNITARIOPRATICADO keeps the raw VALOR. IDFilialFaturamento
        /// picks the branch whose id and location description are attached to every row. If no
        /// FILIAL row with that id joins to a LOCAL, the cross join yields no rows and the list is
        /// empty.
        /// </summary>
        public async Task<List<ItemListaDePreco>> getItemListaDePrecoPorPacotePlanoDeInsumo(long IDPacotePlanoDeInsumo, decimal taxa, long IDFilialFaturamento)
        {
            // Positional arguments for the ? placeholders, added after the SQL text in the order
            // the placeholders appear.
            List<Object> args = new List<Object>();
            // PDU narrows products to those granted to the user, combining direct grants
            // (UP.IDPRODUTO set) with grants through a product class (UP.IDPRODUTO null). UNION
            // drops duplicates, so a product granted both ways gives one PDU row. Every grant,
            // item, list and package must be current: CURRENT_DATE between start and COALESCE(end,
            // CURRENT_DATE), so a null end date means open-ended. A null ATIVO counts as active
            // for products and classes, but ILDP, LDP and PPDI need ATIVO exactly 1.
            String sql = @"SELECT ILDP.IDITEMLISTADEPRECO AS IDITEMLISTADEPRECO,
                                  LDP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                  LDP.DESCRICAO AS LISTADEPRECO,
                                  PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                  PPDI.DESCRICAO AS PACOTEPLANODEINSUMO,
                                  ILDP.IDEMPRESA AS IDEMPRESA, 
                                  ILDP.IDFILIAL AS IDFILIAL,
                                  P.IDPRODUTO AS IDPRODUTO,
                                  P.CODIGO || ' - ' || P.DESCRICAO AS PRODUTO,
                                  NULL AS QUANTIDADE,
                                  ILDP.VALOR AS VALOR,
                                  ILDP.VALOR AS VALORUNITARIOPRATICADO,
                                  NULL AS VALORTOTALPRATICADO,                                        
                                  CAST(ILDP.VALOR * ? AS NUMERIC(18,2)) AS VALORUNITARIOCALCULADO,
                                  NULL AS VALORTOTALCALCULADO,                                        
                                  CAST(ILDP.VALOR * ? AS NUMERIC(18,2)) AS VALORUNITARIOLIQUIDO,
                                  NULL AS VALORTOTALLIQUIDO,                                        
                                  F.IDFILIAL AS IDFILIALPREVISAOFATURAMENTO,
                                  F.DESCRICAO AS FILIALPREVISAOFATURAMENTO,
                                  ILDP.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                  ILDP.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                  ILDP.TIPOREGISTRO AS TIPOREGISTRO,
                                  ILDP.DATAALTERACAO AS DATAALTERACAO,
                                  ILDP.PERCENTUALPONTUALIDADE AS PERCENTUALPONTUALIDADE,
                                  NULL AS VALORPONTUALIDADE,                                        
                                  ILDP.PERCENTUALPACOTE AS PERCENTUALPACOTE,
                                  NULL AS VALORPACOTE,                                        
                                  ILDP.PERCENTUALBONUS AS PERCENTUALBONUS,
                                  ILDP.DATAPAGAMENTOBONUS AS DATAPAGAMENTOBONUS,
                                  NULL AS VALORBONUS,
                                  ILDP.IDREGRAUTILIZADA AS IDREGRAUTILIZADA
                             FROM ITEMLISTADEPRECO ILDP
                            INNER JOIN LISTADEPRECO LDP ON LDP.IDLISTADEPRECO = ILDP.IDLISTADEPRECO
                            INNER JOIN LISTAPRECOPACOTEDEINSUMO LPPDI ON LPPDI.IDLISTADEPRECO = LDP.IDLISTADEPRECO
                            INNER JOIN PACOTEPLANODEINSUMO PPDI ON PPDI.IDPACOTEPLANODEINSUMO = LPPDI.IDPACOTEPLANODEINSUMO
                            INNER JOIN (SELECT DISTINCT P.IDPRODUTO 
                                          FROM PRODUTO P
                                         INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO
                                                                  AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                         INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                                                             --AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                         WHERE COALESCE(P.ATIVO, 1) = 1
                                           AND U.IDUSUARIO = ?
                                        UNION
                                        SELECT P.IDPRODUTO 
                                          FROM PRODUTO P
                                         INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO 
                                         INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                         INNER JOIN USUARIOPRODUTO UP ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                     AND UP.IDPRODUTO ISNULL
                                                                     AND CURRENT_DATE BETWEEN UP.DATAINICIOVIGENCIA AND COALESCE(UP.DATAFIMVIGENCIA, CURRENT_DATE)
                                         INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                                                             --AND CURRENT_DATE BETWEEN U.DATAINICIOVIGENCIATECNICO AND COALESCE(U.DATAFIMVIGENCIATECNICO, CURRENT_DATE)
                                         WHERE COALESCE(CDP.ATIVO, 1) = 1     
                                           AND COALESCE(P.ATIVO, 1) = 1
                                           AND U.IDUSUARIO = ?) PDU ON PDU.IDPRODUTO = ILDP.IDPRODUTO
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = PDU.IDPRODUTO
                            CROSS JOIN (SELECT F.IDFILIAL,
                                               L.DESCRICAO 
                                          FROM FILIAL F 
                                         INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL 
                                         WHERE F.IDFILIAL = ?) F
                            WHERE CURRENT_DATE BETWEEN ILDP.DATAINICIOVIGENCIA AND COALESCE(ILDP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND ILDP.ATIVO = 1
                              AND CURRENT_DATE BETWEEN LDP.DATAINICIOVIGENCIA AND COALESCE(LDP.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND LDP.ATIVO = 1
                              AND CURRENT_DATE BETWEEN PPDI.DATAINICIOVIGENCIA AND COALESCE(PPDI.DATAFIMVIGENCIA, CURRENT_DATE)
                              AND PPDI.ATIVO = 1
                              AND PPDI.IDPACOTEPLANODEINSUMO = ?
                            ORDER BY P.DESCRICAO ASC";

            // Both taxa entries feed the two CAST(ILDP.VALOR * ?) columns, VALORUNITARIOCALCULADO
            // and VALORUNITARIOLIQUIDO, so both get the same value. For VALOR 10.00 and taxa 1.05
            // each is 10.50, while VALORUNITARIOPRATICADO stays 10.00.
            args.Add(taxa);
            args.Add(taxa);
            // The user id is added twice because each UNION branch of PDU filters U.IDUSUARIO = ?
            // on its own. It is read from MobileContext on every call, so results follow whoever
            // is signed in at that moment.
            args.Add(MobileContext.Instance.getIdUsuario());
            args.Add(MobileContext.Instance.getIdUsuario());
            // Binds the F.IDFILIAL = ? inside the cross-joined subquery, which comes after both
            // PDU placeholders in the text.
            args.Add(IDFilialFaturamento);
            // Last placeholder, the PPDI.IDPACOTEPLANODEINSUMO filter in the outer WHERE.
            // Reordering any of these Add calls would bind values to the wrong placeholders
            // without any error at this point.
            args.Add(IDPacotePlanoDeInsumo);

            // SelectAsync runs the query with the argument array. The quantity, total,
            // pontualidade, pacote and bonus value columns arrive as NULL from the SQL, so nothing
            // in this method computes them.
            return await SelectAsync<ItemListaDePreco>(sql, args.ToArray(), "");
        }

        /// <summary>
        /// Blocking counterpart of getItemListaDePrecoPorPacotePlanoDeInsumo, with the same
        /// parameters, placeholder order and selected columns.
        /// </summary>
        public List<ItemListaDePreco> getItemListaDePrecoPorPacotePlanoDeInsumoSync(long IDPacotePlanoDeInsumo, decimal taxa, long IDFilialFaturamento)
        {
            List<Object> args = new List<Object>();
            // Same query as the async method, except that every validity date column is wrapped in
            // DATE() before being compared with CURRENT_DATE, so only the date part of stored
            // values takes part in the BETWEEN checks. Changes to the columns, joins or
            // placeholders have to be made in both SQL strings for the two methods to keep
            // returning the same rows and shape.
            String sql = @"SELECT ILDP.IDITEMLISTADEPRECO AS IDITEMLISTADEPRECO,
                                  LDP.IDLISTADEPRECO AS IDLISTADEPRECO,
                                  LDP.DESCRICAO AS LISTADEPRECO,
                                  PPDI.IDPACOTEPLANODEINSUMO AS IDPACOTEPLANODEINSUMO,
                                  PPDI.DESCRICAO AS PACOTEPLANODEINSUMO,
                                  ILDP.IDEMPRESA AS IDEMPRESA, 
                                  ILDP.IDFILIAL AS IDFILIAL,
                                  P.IDPRODUTO AS IDPRODUTO,
                                  P.CODIGO || ' - ' || P.DESCRICAO AS PRODUTO,
                                  NULL AS QUANTIDADE,
                                  ILDP.VALOR AS VALOR,
                                  ILDP.VALOR AS VALORUNITARIOPRATICADO,
                                  NULL AS VALORTOTALPRATICADO,                                        
                                  CAST(ILDP.VALOR * ? AS NUMERIC(18,2)) AS VALORUNITARIOCALCULADO,
                                  NULL AS VALORTOTALCALCULADO,                                        
                                  CAST(ILDP.VALOR * ? AS NUMERIC(18,2)) AS VALORUNITARIOLIQUIDO,
                                  NULL AS VALORTOTALLIQUIDO,                                        
                                  F.IDFILIAL AS IDFILIALPREVISAOFATURAMENTO,
                                  F.DESCRICAO AS FILIALPREVISAOFATURAMENTO,
                                  ILDP.DATAINICIOVIGENCIA AS DATAINICIOVIGENCIA,
                                  ILDP.DATAFIMVIGENCIA AS DATAFIMVIGENCIA,
                                  ILDP.TIPOREGISTRO AS TIPOREGISTRO,
                                  ILDP.DATAALTERACAO AS DATAALTERACAO,
                                  ILDP.PERCENTUALPONTUALIDADE AS PERCENTUALPONTUALIDADE,
                                  NULL AS VALORPONTUALIDADE,                                        
                                  ILDP.PERCENTUALPACOTE AS PERCENTUALPACOTE,
                                  NULL AS VALORPACOTE,                                        
                                  ILDP.PERCENTUALBONUS AS PERCENTUALBONUS,
                                  ILDP.DATAPAGAMENTOBONUS AS DATAPAGAMENTOBONUS,
                                  NULL AS VALORBONUS,
                                  ILDP.IDREGRAUTILIZADA AS IDREGRAUTILIZADA
                             FROM ITEMLISTADEPRECO ILDP
                            INNER JOIN LISTADEPRECO LDP ON LDP.IDLISTADEPRECO = ILDP.IDLISTADEPRECO
                            INNER JOIN LISTAPRECOPACOTEDEINSUMO LPPDI ON LPPDI.IDLISTADEPRECO = LDP.IDLISTADEPRECO
                            INNER JOIN PACOTEPLANODEINSUMO PPDI ON PPDI.IDPACOTEPLANODEINSUMO = LPPDI.IDPACOTEPLANODEINSUMO
                            INNER JOIN (SELECT DISTINCT P.IDPRODUTO 
                                          FROM PRODUTO P
                                         INNER JOIN USUARIOPRODUTO UP ON UP.IDPRODUTO = P.IDPRODUTO
                                                                  AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
                                         INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                                                             --AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(DATE(U.DATAFIMVIGENCIATECNICO), CURRENT_DATE)
                                         WHERE COALESCE(P.ATIVO, 1) = 1
                                           AND U.IDUSUARIO = ?
                                        UNION
                                        SELECT P.IDPRODUTO 
                                          FROM PRODUTO P
                                         INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO 
                                         INNER JOIN CLASSEDEPRODUTO CDP ON CDP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                         INNER JOIN USUARIOPRODUTO UP ON UP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                                     AND UP.IDPRODUTO ISNULL
                                                                     AND CURRENT_DATE BETWEEN DATE(UP.DATAINICIOVIGENCIA) AND COALESCE(DATE(UP.DATAFIMVIGENCIA), CURRENT_DATE)
                                         INNER JOIN USUARIO U ON U.IDUSUARIO = UP.IDUSUARIO
                                                             --AND CURRENT_DATE BETWEEN DATE(U.DATAINICIOVIGENCIATECNICO) AND COALESCE(DATE(U.DATAFIMVIGENCIATECNICO), CURRENT_DATE)
                                         WHERE COALESCE(CDP.ATIVO, 1) = 1     
                                           AND COALESCE(P.ATIVO, 1) = 1
                                           AND U.IDUSUARIO = ?) PDU ON PDU.IDPRODUTO = ILDP.IDPRODUTO
                            INNER JOIN PRODUTO P ON P.IDPRODUTO = PDU.IDPRODUTO
                            CROSS JOIN (SELECT F.IDFILIAL,
                                               L.DESCRICAO 
                                          FROM FILIAL F 
                                         INNER JOIN LOCAL L ON L.IDLOCAL = F.IDLOCAL 
                                         WHERE F.IDFILIAL = ?) F
                            WHERE CURRENT_DATE BETWEEN DATE(ILDP.DATAINICIOVIGENCIA) AND COALESCE(DATE(ILDP.DATAFIMVIGENCIA), CURRENT_DATE)
                              AND ILDP.ATIVO = 1
                              AND CURRENT_DATE BETWEEN DATE(LDP.DATAINICIOVIGENCIA) AND COALESCE(DATE(LDP.DATAFIMVIGENCIA), CURRENT_DATE)
                              AND LDP.ATIVO = 1
                              AND CURRENT_DATE BETWEEN DATE(PPDI.DATAINICIOVIGENCIA) AND COALESCE(DATE(PPDI.DATAFIMVIGENCIA), CURRENT_DATE)
                              AND PPDI.ATIVO = 1
                              AND PPDI.IDPACOTEPLANODEINSUMO = ?
                            ORDER BY P.DESCRICAO ASC";

            // Same binding order as the async method: taxa twice for the two CAST columns, user id
            // twice for the two PDU branches, then branch, then package.
            args.Add(taxa);
            args.Add(taxa);
            args.Add(MobileContext.Instance.getIdUsuario());
            args.Add(MobileContext.Instance.getIdUsuario());
            args.Add(IDFilialFaturamento);
            args.Add(IDPacotePlanoDeInsumo);

            // Select runs the query synchronously and returns the list directly, so the calling
            // thread waits until the rows are loaded.
            return Select<ItemListaDePreco>(sql, args.ToArray(), "");
        }

    }
}
