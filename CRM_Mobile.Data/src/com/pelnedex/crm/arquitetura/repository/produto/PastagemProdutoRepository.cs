/*
 * Stores the pasture plantings of a dairy-herd inspection and turns them into monthly forage
 * figures. Salvar, Excluir and the readers send SQL with positional parameters to the Repository
 * base methods. The yield methods load each pasture joined to its product's seasonality and
 * composition rows and give it a base Producao. They then step month by month, scale Producao by
 * each month's percentage and keep only months inside the requested year; each method keeps
 * something different from those months. preencheNecessidadeList computes the herd's monthly
 * dry-matter need from herd groups, milk output and diet rows, read through the repository fields.
 * Every caller of Instance shares one object and its cached consumption row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.repository.rebanholeiteiro;
using com.pelnedex.crm.contracts;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.repository.produto
{
    /// <summary>
    /// Repository for PASTAGEMPRODUTO rows, the pasture plantings recorded in a dairy-herd
    /// inspection, plus the yield and need calculations built on them. findPastagemProduto,
    /// GetListPastagensProdutoresAno, findPastagemProdutoMes and findPastagemProdutoMesSuperior
    /// repeat the same twelve-month walk. They differ only in the Producao formula and in what
    /// they collect from each month.
    /// </summary>
    public class PastagemProdutoRepository : Repository, IRepository<PastagemProduto>
    {

        /// <summary>
        /// Created on first read of Instance and reused afterwards. Building it also touches the
        /// Instance of the three repositories below, through the field initializers.
        /// </summary>
        private static PastagemProdutoRepository _Instance;

        /// <summary>
        /// Read only by preencheNecessidadeList, which asks it for the inspection's animal unit
        /// weight. Like the two fields below, it keeps whatever the other repository's Instance
        /// returned when this singleton was built, and the field is never reassigned afterwards.
        /// </summary>
        private VistoriaRebanhoLeiteiroRepository vistoriaRebanhoLeiteiroDAO = VistoriaRebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Supplies two things to preencheNecessidadeList: the herd groups of an inspection and the
        /// herd's milk output. Both are filtered by the animal category string that
        /// preencheNecessidadeList receives, so groups and milk always refer to the same category.
        /// </summary>
        private RebanhoLeiteiroRepository rebanhoLeiteiroDAO = RebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Supplies the per-product diet summary for an inspection, year and category.
        /// preencheNecessidadeList subtracts each row's daily dry matter from the need and adds the
        /// row's monthly ration and silage figures to valorAux.
        /// </summary>
        private DietaRebanhoLeiteiroRepository dietaRebanhoLeiteiroDAO = DietaRebanhoLeiteiroRepository.Instance;
        /// <summary>
        /// Read once, when the singleton is built. Later changes to the consumption table are not
        /// seen by this instance. It is null when the table has no rows, which
        /// preencheNecessidadeList depends on.
        /// </summary>
        private ConsumoRebanhoLeiteiro consumoRebanhoLeiteiro = ConsumoRebanhoLeiteiroRepository.Instance.Select().FirstOrDefault();

        /// <summary>
        /// Built lazily. The first read runs the constructor, and with it the four field
        /// initializers. That first caller therefore pays for the consumption-table query and for
        /// the other repositories' Instance reads. Every later read returns the same object, so the
        /// cached consumption row and the three repository references are shared by everyone who
        /// goes through this property.
        /// </summary>
        public static PastagemProdutoRepository Instance
        {
            get
            {
                // _Instance is private and only this getter assigns it, and nothing in the class
                // sets it back to null. consumoRebanhoLeiteiro is therefore read once and kept for
                // as long as the static field holds the object.
                if (_Instance == null)
                {
                    _Instance = new PastagemProdutoRepository();
                }

                return _Instance;
            }
        }

        /// <summary>
        /// Inserts or updates one PASTAGEMPRODUTO row. Returns true when the statement reports at
        /// least one affected row, so an update for an ID that is not stored returns false.
        /// </summary>
        public Boolean Salvar(PastagemProduto PastagemProduto)
        {
            // Only -1 takes the insert path. Any other ID, including 0 or another negative number,
            // goes to the UPDATE. Unless a row with that ID is already stored, the update changes
            // nothing and Salvar returns false.
            DCTipoOperacao tipoOperacao = DCTipoOperacao.Alteracao;
            // -1 marks a new pasture. The new ID is written into the passed object before the
            // insert, so the caller sees the stored ID afterwards. If the insert fails, the object
            // keeps the new ID instead of -1, and a later Salvar would go down the update path.
            if (PastagemProduto.IDPastagemProduto == -1)
            {
                tipoOperacao = DCTipoOperacao.Insercao;
                // The ID is requested for the PASTAGEMPRODUTO table before the parameter list is
                // built, because the INSERT binds it as its first value.
                PastagemProduto.IDPastagemProduto = DralaTra.getInstance().getNextID("PASTAGEMPRODUTO");
            }

            // A fresh list on every call. The two branches fill it in different orders: the INSERT
            // names the key first in its column list, while the UPDATE binds the key last for its
            // WHERE clause.
            List<object> parameters = new List<object>();

            switch (tipoOperacao)
            {

                case DCTipoOperacao.Insercao:

                    // Positional ? placeholders: the order of these Add calls must match the
                    // column list.
                    parameters.Add(PastagemProduto.IDPastagemProduto);
                    // Most readers below reach the partner and the service by inner-joining
                    // VISTORIAREBANHOLEITEIRO on this column; GetListProdutoComPastagemManual is
                    // the one reader that does not. A pasture saved with an inspection ID that has
                    // no matching row is stored, but only GetListProdutoComPastagemManual can
                    // still return it.
                    parameters.Add(PastagemProduto.IDVistoriaRebanhoLeiteiro);
                    // DATACADASTRO is taken from the app context clock and set only on insert. The
                    // update leaves it and IDVISTORIAREBANHOLEITEIRO unchanged, so Salvar cannot
                    // move a pasture to another inspection.
                    parameters.Add(CRM_Mobile.Domain.Contexto.Instance.DataHoraAtual);
                    // Area is a factor in every Producao formula in the yield methods. An area of
                    // 0 gives the pasture a base yield of 0, so no month passes the positive-value
                    // test. A null area leaves Producao null, and the pasture gets no monthly
                    // yield at all.
                    parameters.Add(PastagemProduto.Area);
                    // The index chosen here supplies VALORMAXIMO, which is the third factor of
                    // Producao in the yield methods. It is also the row
                    // recuperaIndiceProdutPastagem returns for this pasture.
                    parameters.Add(PastagemProduto.IDIndiceProdutPastagem);
                    parameters.Add(PastagemProduto.IDProduto);
                    // The planting date sets where the month walk starts and the termination date
                    // cuts off later months. The walk accepts a null planting date only for
                    // continuous products. A non-continuous pasture saved without a date never
                    // yields anything.
                    parameters.Add(PastagemProduto.DataPlantio);
                    parameters.Add(PastagemProduto.DataTermino);
                    // Stored as given. GetPorID and the two partner readers fetch the plot name
                    // through a LEFT JOIN, so a null here only means the pasture has no plot.
                    parameters.Add(PastagemProduto.IDTalhaoFisico);

                    // The nine placeholders pair one to one with the nine Add calls above. A new
                    // column needs a placeholder and an Add at the same position, or every value
                    // after it binds to the wrong column.
                    return this.Insert(@"INSERT 
                                      INTO PASTAGEMPRODUTO (IDPASTAGEMPRODUTO, 
                                                            IDVISTORIAREBANHOLEITEIRO, 
                                                            DATACADASTRO, 
                                                            AREA, 
                                                            IDINDICEPRODUTPASTAGEM, 
                                                            IDPRODUTO, 
                                                            DATAPLANTIO, 
                                                            DATATERMINO,
                                                            IDTALHAOFISICO) 
                                    VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?)", parameters.ToArray(), true, true) > 0;

                // The update writes all six editable columns from the object. The caller should
                // start from a fully loaded pasture, because any field left at its default
                // overwrites the stored value.
                case DCTipoOperacao.Alteracao:

                    parameters.Add(PastagemProduto.Area);
                    parameters.Add(PastagemProduto.IDIndiceProdutPastagem);
                    parameters.Add(PastagemProduto.IDProduto);
                    parameters.Add(PastagemProduto.DataPlantio);
                    parameters.Add(PastagemProduto.DataTermino);
                    parameters.Add(PastagemProduto.IDTalhaoFisico);
                    // The ID goes last because it binds to the WHERE placeholder.
                    parameters.Add(PastagemProduto.IDPastagemProduto);

                    return this.Execute(@"UPDATE PASTAGEMPRODUTO 
                                        SET AREA = ?, 
                                            IDINDICEPRODUTPASTAGEM = ?, 
                                            IDPRODUTO = ?, 
                                            DATAPLANTIO = ?, 
                                            DATATERMINO = ?,
                                            IDTALHAOFISICO = ?
                                      WHERE IDPASTAGEMPRODUTO = ?", parameters.ToArray(), true) > 0;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns one row per pasture of the inspection, so an index used by several pastures
        /// repeats. An inspection without a matching ATENDIMENTO row returns nothing because of the
        /// inner join.
        /// </summary>
        public async Task<List<IndiceProdutPastagem>> recuperaIndiceProdutPastagem(long IDVistoriaRebanhoLeiteiro)
        {
            // USING joins on a column that has the same name in both tables. ATENDIMENTO
            // contributes no selected column; its join only drops inspections that lack a service
            // row. The WHERE reads the inspection ID from VRL, which the USING clause made equal
            // to PP's.
            string query = @"SELECT IPP.IDINDICEPRODUTPASTAGEM, 
                                                         IPP.CODIGO, 
                                                         IPP.DESCRICAO
                                                    FROM PASTAGEMPRODUTO PP
                                                   INNER JOIN VISTORIAREBANHOLEITEIRO VRL USING (IDVISTORIAREBANHOLEITEIRO)
                                                   INNER JOIN ATENDIMENTO A USING(IDATENDIMENTO)
                                                   INNER JOIN INDICEPRODUTPASTAGEM IPP USING (IDINDICEPRODUTPASTAGEM)
                                                   WHERE VRL.IDVISTORIAREBANHOLEITEIRO = ?";


            // The empty last argument is the slot where the ordered readers below pass their ORDER
            // BY text, so these rows come back in no guaranteed order. ToList builds a List from
            // the awaited result so the method can return the declared type.
            return (await this.SelectAsync<IndiceProdutPastagem>(query
                                                   , IDVistoriaRebanhoLeiteiro, "")).ToList();
        }


        /// <summary>
        /// Returns true whenever Delete returns without throwing, whether or not a row existed.
        /// </summary>
        public Boolean Excluir(Int64 IDPastagemProduto)
        {
            // No lookup runs before the delete, so the call is the same whether or not the ID is
            // stored. Only the table name and the key value are passed.
            this.Delete("PASTAGEMPRODUTO", IDPastagemProduto, true);

            return true;
        }

        /// <summary>
        /// Every pasture of every partner and inspection. Plot columns are not selected, so
        /// IDTalhaoFisico and Descricao_Talhao stay unset. The inner joins drop pastures whose
        /// product, index, inspection, service or partner row is missing.
        /// </summary>
        public List<PastagemProduto> Select()
        {
            // The query has no placeholders. The parameter slot therefore receives a null given
            // the static type object, and the empty suffix adds no ORDER BY, so the row order is
            // whatever the database returns.
            List<PastagemProduto> pastagens = this.Select<PastagemProduto>(@"SELECT PP.IDPASTAGEMPRODUTO, 
                                                    PP.IDVISTORIAREBANHOLEITEIRO, 
                                                    PP.AREA, 
                                                    PP.DATACADASTRO, 
                                                    PP.DATAPLANTIO, 
                                                    PP.DATATERMINO,
                                                    PP.IDPRODUTO, 
                                                    PRO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                    IPP.DESCRICAO AS DESCRICAO_INDICEPRODUTPASTAGEM,
                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                    PAR.IDPARCEIRO AS IDPARCEIRO
                                               FROM PASTAGEMPRODUTO PP
                                              INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = PP.IDPRODUTO 
                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM
                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO
                                              INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = VRL.IDATENDIMENTO
                                              INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = ATE.IDPARCEIRO", (object)null, "");

            return pastagens;
        }


        /// <summary>
        /// The LEFT JOIN keeps pastures that have no plot, with null plot fields. Returns null when
        /// the ID is not found.
        /// </summary>
        public PastagemProduto GetPorID(Int64 IDPastagemProduto)
        {
            // Here IDTalhaoFisico comes from TALHAOFISICO rather than from PP. A pasture whose
            // stored plot ID has no plot row therefore reads back null here, while
            // GetPorIDParceiroAndIdVistoria returns the stored ID. If an object loaded here is
            // passed to Salvar, the update writes that null to IDTALHAOFISICO.
            return this.Select<PastagemProduto>(@"SELECT PP.IDPASTAGEMPRODUTO, 
                                                    PP.IDVISTORIAREBANHOLEITEIRO, 
                                                    PP.AREA, 
                                                    PP.DATACADASTRO, 
                                                    PP.DATAPLANTIO, 
                                                    PP.DATATERMINO,
                                                    PP.IDPRODUTO, 
                                                    PRO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                    IPP.DESCRICAO AS DESCRICAO_INDICEPRODUTPASTAGEM,
                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                    PAR.IDPARCEIRO AS IDPARCEIRO,
                                                    TALHAOFISICO.IDTALHAOFISICO AS IDTALHAOFISICO,
                                                    TALHAOFISICO.NOME AS DESCRICAO_TALHAO
                                               FROM PASTAGEMPRODUTO PP
                                               LEFT JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = PP.IDTALHAOFISICO)
                                              INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = PP.IDPRODUTO 
                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM
                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO
                                              INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = VRL.IDATENDIMENTO
                                              INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = ATE.IDPARCEIRO
                                              WHERE PP.IDPASTAGEMPRODUTO = ?", IDPastagemProduto, "").FirstOrDefault();
        }

        /// <summary>
        /// Newest first by DATACADASTRO. The query is identical to
        /// GetPorIDParceiroAndIDVistoriaAsync, and the two must stay in step.
        /// </summary>
        public List<PastagemProduto> GetPorIDParceiroAndIdVistoria(Int64 IDParceiro, Int64 IDVistoria)
        {
            // The inspection already fixes the service, and through it the partner. A partner that
            // does not own the inspection therefore gets an empty list, not an error.
            // IDTalhaoFisico is read from PP, so it keeps its stored value even when the plot row
            // is missing.
            return this.Select<PastagemProduto>(@"SELECT PP.IDPASTAGEMPRODUTO, 
                                                    PP.IDVISTORIAREBANHOLEITEIRO, 
                                                    PP.AREA, 
                                                    PP.DATACADASTRO, 
                                                    PP.DATAPLANTIO, 
                                                    PP.DATATERMINO,
                                                    PP.IDPRODUTO, 
                                                    PRO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                    IPP.DESCRICAO AS DESCRICAO_INDICEPRODUTPASTAGEM,
                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                    PAR.IDPARCEIRO AS IDPARCEIRO,
                                                    PP.IDTALHAOFISICO,
                                                    TF.NOME AS DESCRICAO_TALHAO
                                               FROM PASTAGEMPRODUTO PP
                                              INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = PP.IDPRODUTO 
                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM
                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO
                                              INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = VRL.IDATENDIMENTO
                                              INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = ATE.IDPARCEIRO
                                              LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = PP.IDTALHAOFISICO
                                              WHERE PAR.IDPARCEIRO = ? AND PP.IDVISTORIAREBANHOLEITEIRO = ?", new object[] { IDParceiro, IDVistoria }, " ORDER BY PP.DATACADASTRO DESC");
        }

        /// <summary>
        /// Async twin of GetPorIDParceiroAndIdVistoria, with the same query, parameters and
        /// ordering.
        /// </summary>
        public async Task<List<PastagemProduto>> GetPorIDParceiroAndIDVistoriaAsync(Int64 IDParceiro, Int64 IDVistoria)
        {
            // Only the call differs from the synchronous version: SelectAsync is awaited and its
            // result is returned as it comes. Edits to the SQL text must be made in both methods.
            return await this.SelectAsync<PastagemProduto>(@"SELECT PP.IDPASTAGEMPRODUTO, 
                                                    PP.IDVISTORIAREBANHOLEITEIRO, 
                                                    PP.AREA, 
                                                    PP.DATACADASTRO, 
                                                    PP.DATAPLANTIO, 
                                                    PP.DATATERMINO,
                                                    PP.IDPRODUTO, 
                                                    PRO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                    IPP.DESCRICAO AS DESCRICAO_INDICEPRODUTPASTAGEM,
                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                    PAR.IDPARCEIRO AS IDPARCEIRO,
                                                    PP.IDTALHAOFISICO,
                                                    TF.NOME AS DESCRICAO_TALHAO
                                               FROM PASTAGEMPRODUTO PP
                                              INNER JOIN PRODUTO PRO ON PRO.IDPRODUTO = PP.IDPRODUTO 
                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM
                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO
                                              INNER JOIN ATENDIMENTO ATE ON ATE.IDATENDIMENTO = VRL.IDATENDIMENTO
                                              INNER JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = ATE.IDPARCEIRO
                                              LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = PP.IDTALHAOFISICO
                                              WHERE PAR.IDPARCEIRO = ? AND PP.IDVISTORIAREBANHOLEITEIRO = ?", new object[] { IDParceiro, IDVistoria }, " ORDER BY PP.DATACADASTRO DESC");
        }

        /// <summary>
        /// Products that have at least one manual entry for the year in the inspection. DISTINCT
        /// collapses several pastures of the same product into one row.
        /// </summary>
        public List<Produto> GetListProdutoComPastagemManual(long IDVistoria, int Ano)
        {
            // ANO filters the manual entries, not the planting or termination dates. A product is
            // listed for a year only if one of its pastures in the inspection has a
            // PASTAGEMPRODUTOPASTAGEMMANUAL row with that ANO. Pastures without manual rows drop
            // out at the first inner join.
            return Select<Produto>(@"SELECT DISTINCT P.IDPRODUTO,P.DESCRICAO FROM PASTAGEMPRODUTOPASTAGEMMANUAL PPPM
		                            INNER JOIN PASTAGEMPRODUTO AS PP ON PP.IDPASTAGEMPRODUTO = PPPM.IDPASTAGEMPRODUTO
		                            INNER JOIN PRODUTO P ON P.IDPRODUTO = PP.IDPRODUTO
		                            WHERE PP.IDVISTORIAREBANHOLEITEIRO = ? AND PPPM.ANO = ?", new object[] { IDVistoria, Ano }, "");
        }

        /// <summary>
        /// Pastures of the partner, optionally of one inspection, that produce in calendar month
        /// Mes of Ano. Each returned entry has Producao replaced by that month's yield and
        /// Sazonalidade_mes set to Mes. Returns an empty list when none produce in that month, and
        /// null when anything throws.
        /// </summary>
        public List<PastagemProduto> findPastagemProduto(Int64 IDParceiro, int Mes, int Ano, Int64? IdVistoria = null)
        {
            // The query, the entry building, the month walk and the final cleanup all run inside
            // this try. A failed query and an exception in the date arithmetic both reach the
            // caller as the same null.
            try
            {
                // A null string concatenates as nothing, so without an inspection the WHERE ends
                // at the partner filter and only one parameter is bound.
                string Vistoria = null;
                // Only this yield method makes the inspection optional.
                // GetListPastagensProdutoresAno and findPastagemProdutoMes always bind partner and
                // inspection, and findPastagemProdutoMesSuperior binds the partner twice and never
                // the inspection.
                object[] parametros = new object[] { IDParceiro };
                if (IdVistoria != null)
                {
                    Vistoria = " AND PP.IDVISTORIAREBANHOLEITEIRO = ?";
                    // The number of placeholders and the length of this array must change
                    // together.
                    parametros = new object[] { IDParceiro, IdVistoria.Value };
                }

                // COALESCE makes a product with no seasonality row, or a null flag, count as
                // continuous. Its month columns and PRODUTIVIDADE are then null, so Producao stays
                // null and the entry yields nothing. If a product has more than one seasonality or
                // composition row, the LEFT JOINs repeat the pasture once per combination.
                List<PastagemProdutoMes> listaMesesFixos = Select<PastagemProdutoMes>(@"SELECT IDPASTAGEMPRODUTO AS IDPASTAGEMPRODUTO, 
                                                                                    PP.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 
                                                                                    PP.DATACADASTRO AS DATACADASTRO,  
                                                                                    PP.AREA AS AREA, 
                                                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                                                    PP.IDPRODUTO AS IDPRODUTO,
                                                                                    PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                                                    SP.PRODUTIVIDADE AS PRODUTIVIDADE, 
                                                                                    CP.MATERIASECA AS MATERIASECA, 
                                                                                    CP.PROTEINABRUTA AS PROTEINABRUTA, 
                                                                                    CP.NUTDIGTOTAIS AS NUTDIGTOTAIS, 
                                                                                    PP.DATAPLANTIO AS DATAPLANTIO, 
                                                                                    SP.MES1_PROD AS MES1_PROD, 
                                                                                    SP.MES2_PROD AS MES2_PROD, 
                                                                                    SP.MES3_PROD AS MES3_PROD, 
                                                                                    SP.MES4_PROD AS MES4_PROD, 
                                                                                    SP.MES5_PROD AS MES5_PROD, 
                                                                                    SP.MES6_PROD AS MES6_PROD, 
                                                                                    SP.MES7_PROD AS MES7_PROD, 
                                                                                    SP.MES8_PROD AS MES8_PROD, 
                                                                                    SP.MES9_PROD AS MES9_PROD, 
                                                                                    SP.MES10_PROD AS MES10_PROD, 
                                                                                    SP.MES11_PROD AS MES11_PROD, 
                                                                                    SP.MES12_PROD AS MES12_PROD, 
                                                                                    COALESCE(SP.CONTINUO, 1) = 1 AS CONTINUO, 
                                                                                    PP.DATATERMINO AS DATATERMINO
                                                                               FROM PASTAGEMPRODUTO PP
                                                                              INNER JOIN PRODUTO ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM 
                                                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO 
                                                                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VRL.IDATENDIMENTO 
                                                                               LEFT JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                               LEFT JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              WHERE ATENDIMENTO.IDPARCEIRO = ? " + Vistoria, parametros, "");
                // One working entry per query row. A pasture repeated by the LEFT JOINs therefore
                // appears here once per copy, each copy is walked separately, and each copy that
                // matches Mes survives in the result.
                List<PastagemProduto> pastagens = new List<PastagemProduto>();
                foreach (PastagemProdutoMes pastagemMes in listaMesesFixos)
                {
                    // Index 0 is January through index 11, December. The month walk indexes this
                    // list with i and with month − 1, so it needs exactly 12 entries.
                    List<decimal?> Sazonalidade_percProd = new List<decimal?>();
                    Sazonalidade_percProd.Add(pastagemMes.producao_jan);
                    Sazonalidade_percProd.Add(pastagemMes.producao_fev);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mar);
                    Sazonalidade_percProd.Add(pastagemMes.producao_abr);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mai);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jun);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jul);
                    Sazonalidade_percProd.Add(pastagemMes.producao_ago);
                    Sazonalidade_percProd.Add(pastagemMes.producao_set);
                    Sazonalidade_percProd.Add(pastagemMes.producao_out);
                    Sazonalidade_percProd.Add(pastagemMes.producao_nov);
                    Sazonalidade_percProd.Add(pastagemMes.producao_dez);
                    // NumeroMesesCiclo ends as the number of the last month that has a value, not
                    // a count of filled months. Values in Mar and Jun only give 6; all null gives
                    // 0. It is set only for continuous products, as in the other walks.
                    int NumeroMesesCiclo = 0;
                    // A non-continuous product keeps 0 here. Its percentages are indexed by month
                    // of cycle, and NumeroMesesCiclo is read only on the continuous path: the
                    // borrowing test, the start-month choice and the first-cycle switch all
                    // require a continuous pasture before they look at it.
                    if (pastagemMes.continuo == true)
                    {
                        if (pastagemMes.producao_jan != null)
                        {
                            NumeroMesesCiclo = 1;
                        }
                        if (pastagemMes.producao_fev != null)
                        {
                            NumeroMesesCiclo = 2;
                        }
                        if (pastagemMes.producao_mar != null)
                        {
                            NumeroMesesCiclo = 3;
                        }
                        if (pastagemMes.producao_abr != null)
                        {
                            NumeroMesesCiclo = 4;
                        }
                        if (pastagemMes.producao_mai != null)
                        {
                            NumeroMesesCiclo = 5;
                        }
                        if (pastagemMes.producao_jun != null)
                        {
                            NumeroMesesCiclo = 6;
                        }
                        if (pastagemMes.producao_jul != null)
                        {
                            NumeroMesesCiclo = 7;
                        }
                        if (pastagemMes.producao_ago != null)
                        {
                            NumeroMesesCiclo = 8;
                        }
                        if (pastagemMes.producao_set != null)
                        {
                            NumeroMesesCiclo = 9;
                        }
                        if (pastagemMes.producao_out != null)
                        {
                            NumeroMesesCiclo = 10;
                        }
                        if (pastagemMes.producao_nov != null)
                        {
                            NumeroMesesCiclo = 11;
                        }
                        if (pastagemMes.producao_dez != null)
                        {
                            NumeroMesesCiclo = 12;
                        }
                    }

                    // Here Producao = Produtividade × Area × ValorMaximo / 100, without dry
                    // matter: 20 × 5 × 80 / 100 = 80. A null Area or ValorMaximo also makes it
                    // null through nullable arithmetic.
                    pastagens.Add(new PastagemProduto
                    {
                        IDPastagemProduto = pastagemMes.IDPastagemProduto,
                        IDVistoriaRebanhoLeiteiro = pastagemMes.IDVistoriaRebanhoLeiteiro,
                        DataCadastro = pastagemMes.DataCadastro,
                        Area = pastagemMes.Area,
                        IDIndiceProdutPastagem = pastagemMes.IDIndiceProdutPastagem,
                        IDProduto = pastagemMes.IDProduto,
                        Descricao_Produto = pastagemMes.Descricao_Produto,
                        ValorMaximo = pastagemMes.ValorMaximo,
                        Sazonalidade_produtividade = pastagemMes.Produtividade,
                        Producao = pastagemMes.Produtividade == null ? null : pastagemMes.Produtividade * pastagemMes.Area * pastagemMes.ValorMaximo / 100,
                        MateriaSeca = pastagemMes.materiaSeca,
                        ProteinaBruta = pastagemMes.proteinaBruta,
                        NutDigTotais = pastagemMes.nutDigTotais,
                        DataPlantio = pastagemMes.DataPlantio,
                        Sazonalidade_continuo = pastagemMes.continuo,
                        DataTermino = pastagemMes.DataTermino,
                        Sazonalidade_percProd = Sazonalidade_percProd,
                        NumeroMesesCiclo = NumeroMesesCiclo
                    });
                }

                // The year window runs from Jan 1 to Dec 31 of Ano, compared by date.
                DateTime inicioSafra = new DateTime(Ano, 1, 1).Date;
                // Both bounds are at midnight, and every date compared with them below is reduced
                // with .Date, so a step that falls on Dec 31 still counts. A step keeps the
                // planting day of month: a pasture planted on the 5th has every step date on the
                // 5th of its month.
                DateTime fimSafra = new DateTime(Ano, 12, 31).Date;
                // The loop changes entries in place but never adds to or removes from pastagens,
                // which a foreach over the same list requires. Removal is left to the backward
                // loop after the walk.
                foreach (PastagemProduto pastagem in pastagens)
                {
                    // A continuous entry takes the cycle length of the first entry in the list
                    // with the same product and a positive length; with none it keeps its own.
                    // Entries are updated in list order, so an entry already updated here can be
                    // the source for a later one.
                    if (pastagem.Sazonalidade_continuo && pastagens.Any(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0))
                    {
                        // Non-continuous entries keep 0 and this assignment is reached only for
                        // continuous ones, so only continuous entries ever hold a positive cycle
                        // and the source found here is always continuous. When all copies come
                        // from one seasonality row they share a length already, and the assignment
                        // changes nothing. Any and First each scan the whole list, once per entry.
                        pastagem.NumeroMesesCiclo = pastagens.First(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0).NumeroMesesCiclo;
                    }
                    // A non-continuous pasture without a planting date has no start month. It gets
                    // no Sazonalidade_mes and is removed at the end.
                    if (pastagem.DataPlantio == null && pastagem.Sazonalidade_continuo == false)
                    {
                        continue;
                    }
                    // Null Producao (no productivity or a null factor) gives the entry no month,
                    // so it is removed at the end.
                    if (pastagem.Producao != null)
                    {
                        // Reset for each pasture. It holds one month's value at a time and is
                        // overwritten on every step, never summed, which is why each branch below
                        // assigns it.
                        decimal calcSazonalidadePasto = 0;
                        // A local copy, so re-anchoring it to Jan 1 below leaves
                        // pastagem.DataPlantio as it was loaded. The caller still sees the stored
                        // planting date on the entries returned.
                        DateTime? dataPlantio = pastagem.DataPlantio;
                        // false means the walk reads percentages by month of cycle, or, for a
                        // continuous pasture, that its first cycle has not been placed yet. true
                        // means the walk has been anchored to Jan 1 of Ano and reads percentages
                        // by calendar month.
                        bool plantioContinuo = false;
                        // Picks the month the walk starts from. && binds before ||, so this reads
                        // "no planting date, or a continuous pasture that has one". With no date,
                        // the walk starts on Jan 1 of Ano in continuous mode. A continuous pasture
                        // whose first cycle ended on or before Jan 1 also restarts there: planted
                        // 2023-03-10 with a 6-month cycle ends 2023-09-10, before 2024-01-01. With
                        // a cycle of 0, any planting on or before Jan 1 qualifies. Otherwise
                        // plantioContinuo stays false and the first cycle is handled inside the
                        // loop.
                        if (dataPlantio == null || dataPlantio != null && pastagem.Sazonalidade_continuo == true)
                        {
                            // By this point a null date can only belong to a continuous pasture.
                            // The non-continuous ones without a date were already skipped above,
                            // so this branch never anchors a non-continuous pasture.
                            if (dataPlantio == null)
                            {
                                // Jan 1 has day 1, so once the walk is anchored, the month-start
                                // arithmetic in the termination check subtracts nothing from the
                                // step dates.
                                dataPlantio = inicioSafra;
                                plantioContinuo = true;
                            }
                            else if (dataPlantio.Value.Date.AddMonths(pastagem.NumeroMesesCiclo) <= inicioSafra)
                            {
                                // For Ano 2025: planted 2024-02-15 with a 6-month cycle, the cycle
                                // ends 2024-08-15, which is on or before 2025-01-01. All of 2025
                                // is then read by calendar month. With percentages only in
                                // Jan–Jun, January to June yield and July to December give 0.
                                dataPlantio = inicioSafra;
                                plantioContinuo = true;
                            }
                        }

                        // i counts months from dataPlantio. The switch below reassigns i, so the
                        // list must stay at 12 entries for the indexes it sets.
                        for (int i = 0; i < pastagem.Sazonalidade_percProd.Count; i++)
                        {
                            // Calendar month of step i: planted 2024-10-05, i = 3 gives 1 (January
                            // 2025).
                            int dataPlantioMonth = dataPlantio.Value.AddMonths(i).Month;
                            // Continuous pasture still in its first cycle. Neither dataPlantio nor
                            // NumeroMesesCiclo changes before this switch, so the condition below
                            // either fires on the first step (i = 0) or never fires.
                            if (plantioContinuo == false && pastagem.Sazonalidade_continuo == true)
                            {
                                // If the first cycle ends inside the year, the walk jumps to the
                                // month it ends and re-anchors at Jan 1. Planted 2024-02-15 with a
                                // 6-month cycle ends 2024-08-15, so i becomes 7 and only Aug–Dec
                                // are walked; Jan–Jul give nothing for this entry. If the cycle
                                // ends after Dec 31, plantioContinuo stays false and every step
                                // below yields 0.
                                if (dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Date <= fimSafra)
                                {
                                    // For Ano 2024, with percentages only in Jan–Jun: planted
                                    // 2024-02-15, the cycle ends 2024-08-15 and i jumps to 7.
                                    // Indexes 7 to 11, August to December, are all null, so this
                                    // pasture yields nothing in 2024 but does yield in 2025.
                                    plantioContinuo = true;
                                    // The cycle-end month is computed from the planting date
                                    // before the next line replaces dataPlantio. With the two
                                    // lines swapped, this would give the month of Jan 1 plus the
                                    // cycle length instead.
                                    dataPlantioMonth = dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Month;
                                    // From here on, dataPlantio.AddMonths(i) is the first of a
                                    // month inside Ano for every remaining i, so the anchored
                                    // steps always pass the year bounds.
                                    dataPlantio = inicioSafra;
                                    // With dataPlantio now Jan 1, setting i to month − 1 keeps
                                    // dataPlantio.AddMonths(i).Month equal to dataPlantioMonth for
                                    // the rest of the loop. The loop's i++ then moves on to the
                                    // next calendar month.
                                    i = dataPlantioMonth-1;
                                }
                            }

                            // The mode check. Non-continuous pastures never set plantioContinuo,
                            // so they always match. Continuous ones match only after being
                            // anchored to Jan 1. A null percentage for the step gives 0 for that
                            // month.
                            if (pastagem.Sazonalidade_percProd[i] != null && plantioContinuo.Equals(pastagem.Sazonalidade_continuo))
                            {
                                // Continuous pastures read the percentage of the calendar month.
                                // Once anchored at Jan 1, dataPlantioMonth − 1 equals i, so the
                                // null check on index i above covers the index read here.
                                if (pastagem.Sazonalidade_continuo)
                                {
                                    // A base Producao of 80 with a July percentage of 10 gives 80
                                    // × 10 × 0.01 = 8 for July.
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[dataPlantioMonth - 1].Value * (decimal)0.01;
                                }
                                else
                                {
                                    // Non-continuous pastures read percentages by month of cycle.
                                    // Entry i applies to the month i months after planting,
                                    // whatever calendar month that is: planted in October, index 3
                                    // lands in January. Example: Producao 80 at 15% gives 80 × 15
                                    // × 0.01 = 12.
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[i].Value * (decimal)0.01;
                                }
                            }
                            else
                            {
                                // Also reached by a continuous pasture that was never anchored:
                                // its mode does not match, so each step gives 0 even when the
                                // percentage at i is filled.
                                calcSazonalidadePasto = 0;
                            }

                            // Zero or negative monthly results drop out here.
                            if (calcSazonalidadePasto > 0)
                            {
                                // A null termination date leaves the pasture open-ended, and every
                                // positive step is kept up to the year bounds.
                                if (pastagem.DataTermino != null)
                                {
                                    // First day of the termination month: 2024-06-20 becomes
                                    // 2024-06-01.
                                    DateTime dataInicioPasto = (pastagem.DataTermino.Value.Date.AddDays(-(pastagem.DataTermino.Value.Day - 1))).Date;
                                    // Steps whose month starts after the termination month are
                                    // skipped; the termination month itself still counts. Later
                                    // steps are later months, so after the first skip every
                                    // remaining step is skipped too.
                                    if (dataInicioPasto < (dataPlantio.Value.AddMonths(i).Date.AddDays(-(dataPlantio.Value.Day - 1))).Date)
                                    {
                                        // continue goes straight to the next step, so a step past
                                        // the termination month never reaches the Mes test and
                                        // cannot mark the entry.
                                        continue;
                                    }
                                }

                                // Keeps only steps inside Ano that fall in the requested month.
                                // The twelve steps never repeat a calendar month (consecutive from
                                // planting, Jan–Dec, or the cycle-end month to Dec), so this fires
                                // at most once per entry.
                                if (dataPlantio.Value.AddMonths(i).Date >= inicioSafra && dataPlantio.Value.AddMonths(i).Date <= fimSafra && dataPlantioMonth == Mes)
                                {
                                    // Producao is overwritten with the monthly yield. Later steps
                                    // read the new value but, by the rule above, can never store
                                    // it again.
                                    pastagem.Producao = calcSazonalidadePasto;
                                    // Sazonalidade_mes is the only marker the final loop reads.
                                    // Setting it is what keeps this entry in the returned list.
                                    pastagem.Sazonalidade_mes = Mes;
                                }
                            }
                        }
                    }
                }

                // Walking backwards keeps RemoveAt from shifting entries not yet visited. Entries
                // never matched to Mes are removed.
                for (int i = pastagens.Count - 1; i >= 0; i--)
                {
                    // These all reach here with Sazonalidade_mes still null: entries skipped for
                    // lack of a date, entries with null Producao, entries whose positive months
                    // fall outside Ano or in other months, and entries cut off by their
                    // termination date.
                    if (pastagens[i].Sazonalidade_mes == null)
                    {
                        pastagens.RemoveAt(i);
                    }
                }

                // Survivors hold the pasture's loaded fields except Producao, Sazonalidade_mes and
                // possibly a borrowed NumeroMesesCiclo. They come in query order, because removal
                // keeps the relative order of the entries that stay.
                return pastagens;
            }
            catch
            {
                // Any exception, including a query failure, returns null rather than an empty
                // list; callers must handle both.
                return null;
            }
        }

        /// <summary>
        /// One entry per pasture that has at least one positive month inside Ano. Only IDProduto,
        /// IDPastagemProduto and Descricao_Produto are filled. Returns null on any exception.
        /// </summary>
        public List<PastagemProduto> GetListPastagensProdutoresAno(Int64 IDParceiro, Int64 IDVistoria, int Ano)
        {
            // Divisor of the dry-matter Producao formula in this method. findPastagemProdutoMes
            // uses the same 100 under the name divide.
            int dividend = 100;
            try
            {
                // Same column list and joins as findPastagemProduto, but the inspection filter is
                // always present, so exactly two parameters are bound.
                List<PastagemProdutoMes> listaMesesFixos = Select<PastagemProdutoMes>(@"SELECT IDPASTAGEMPRODUTO AS IDPASTAGEMPRODUTO, 
                                                                                    PP.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 
                                                                                    PP.DATACADASTRO AS DATACADASTRO,  
                                                                                    PP.AREA AS AREA, 
                                                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                                                    PP.IDPRODUTO AS IDPRODUTO,
                                                                                    PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                                                    SP.PRODUTIVIDADE AS PRODUTIVIDADE, 
                                                                                    CP.MATERIASECA AS MATERIASECA, 
                                                                                    CP.PROTEINABRUTA AS PROTEINABRUTA, 
                                                                                    CP.NUTDIGTOTAIS AS NUTDIGTOTAIS, 
                                                                                    PP.DATAPLANTIO AS DATAPLANTIO, 
                                                                                    SP.MES1_PROD AS MES1_PROD, 
                                                                                    SP.MES2_PROD AS MES2_PROD, 
                                                                                    SP.MES3_PROD AS MES3_PROD, 
                                                                                    SP.MES4_PROD AS MES4_PROD, 
                                                                                    SP.MES5_PROD AS MES5_PROD, 
                                                                                    SP.MES6_PROD AS MES6_PROD, 
                                                                                    SP.MES7_PROD AS MES7_PROD, 
                                                                                    SP.MES8_PROD AS MES8_PROD, 
                                                                                    SP.MES9_PROD AS MES9_PROD, 
                                                                                    SP.MES10_PROD AS MES10_PROD, 
                                                                                    SP.MES11_PROD AS MES11_PROD, 
                                                                                    SP.MES12_PROD AS MES12_PROD, 
                                                                                    COALESCE(SP.CONTINUO, 1) = 1 AS CONTINUO, 
                                                                                    PP.DATATERMINO AS DATATERMINO
                                                                               FROM PASTAGEMPRODUTO PP
                                                                              INNER JOIN PRODUTO ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM 
                                                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO 
                                                                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VRL.IDATENDIMENTO 
                                                                               LEFT JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                               LEFT JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              WHERE ATENDIMENTO.IDPARCEIRO = ? AND PP.IDVISTORIAREBANHOLEITEIRO = ?", new object[] { IDParceiro, IDVistoria }, "");
                // Working list holding every queried pasture. The walk only reads and updates it,
                // and it is dropped when the method returns. Callers get producaoProdutoAno
                // instead.
                List<PastagemProduto> pastagens = new List<PastagemProduto>();
                // The result list, filled only from inside the walk. An inspection whose pastures
                // never produce inside Ano gets this list back empty rather than null.
                List<PastagemProduto> producaoProdutoAno = new List<PastagemProduto>();
                foreach (PastagemProdutoMes pastagemMes in listaMesesFixos)
                {
                    List<decimal?> Sazonalidade_percProd = new List<decimal?>();
                    Sazonalidade_percProd.Add(pastagemMes.producao_jan);
                    Sazonalidade_percProd.Add(pastagemMes.producao_fev);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mar);
                    Sazonalidade_percProd.Add(pastagemMes.producao_abr);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mai);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jun);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jul);
                    Sazonalidade_percProd.Add(pastagemMes.producao_ago);
                    Sazonalidade_percProd.Add(pastagemMes.producao_set);
                    Sazonalidade_percProd.Add(pastagemMes.producao_out);
                    Sazonalidade_percProd.Add(pastagemMes.producao_nov);
                    Sazonalidade_percProd.Add(pastagemMes.producao_dez);
                    int NumeroMesesCiclo = 0;
                    // Here the cycle length is set for continuous products only, using the same
                    // last-filled-month rule: values up to Jun give 6.
                    if (pastagemMes.continuo == true)
                    {
                        if (pastagemMes.producao_jan != null)
                        {
                            NumeroMesesCiclo = 1;
                        }
                        if (pastagemMes.producao_fev != null)
                        {
                            NumeroMesesCiclo = 2;
                        }
                        if (pastagemMes.producao_mar != null)
                        {
                            NumeroMesesCiclo = 3;
                        }
                        if (pastagemMes.producao_abr != null)
                        {
                            NumeroMesesCiclo = 4;
                        }
                        if (pastagemMes.producao_mai != null)
                        {
                            NumeroMesesCiclo = 5;
                        }
                        if (pastagemMes.producao_jun != null)
                        {
                            NumeroMesesCiclo = 6;
                        }
                        if (pastagemMes.producao_jul != null)
                        {
                            NumeroMesesCiclo = 7;
                        }
                        if (pastagemMes.producao_ago != null)
                        {
                            NumeroMesesCiclo = 8;
                        }
                        if (pastagemMes.producao_set != null)
                        {
                            NumeroMesesCiclo = 9;
                        }
                        if (pastagemMes.producao_out != null)
                        {
                            NumeroMesesCiclo = 10;
                        }
                        if (pastagemMes.producao_nov != null)
                        {
                            NumeroMesesCiclo = 11;
                        }
                        if (pastagemMes.producao_dez != null)
                        {
                            NumeroMesesCiclo = 12;
                        }
                    }

                    // Producao here includes dry matter: Produtividade × Area × ValorMaximo ×
                    // materiaSeca / dividend. Example: 20 × 5 × 80 × 25 / 100 = 2000. A null
                    // materiaSeca makes it null, and the entry is then skipped.
                    pastagens.Add(new PastagemProduto()
                    {
                        IDPastagemProduto = pastagemMes.IDPastagemProduto,
                        IDVistoriaRebanhoLeiteiro = pastagemMes.IDVistoriaRebanhoLeiteiro,
                        DataCadastro = pastagemMes.DataCadastro,
                        Area = pastagemMes.Area,
                        IDIndiceProdutPastagem = pastagemMes.IDIndiceProdutPastagem,
                        IDProduto = pastagemMes.IDProduto,
                        Descricao_Produto = pastagemMes.Descricao_Produto,
                        ValorMaximo = pastagemMes.ValorMaximo,
                        Sazonalidade_produtividade = pastagemMes.Produtividade,
                        Producao = pastagemMes.Produtividade == null ? null : (((pastagemMes.Produtividade * pastagemMes.Area * pastagemMes.ValorMaximo) * pastagemMes.materiaSeca)) / dividend,
                        MateriaSeca = pastagemMes.materiaSeca,
                        ProteinaBruta = pastagemMes.proteinaBruta,
                        NutDigTotais = pastagemMes.nutDigTotais,
                        DataPlantio = pastagemMes.DataPlantio,
                        Sazonalidade_continuo = pastagemMes.continuo,
                        DataTermino = pastagemMes.DataTermino,
                        Sazonalidade_percProd = Sazonalidade_percProd,
                        NumeroMesesCiclo = NumeroMesesCiclo
                    });
                }
                DateTime inicioSafra = new DateTime(Ano, 1, 1).Date;
                DateTime fimSafra = new DateTime(Ano, 12, 31).Date;
                foreach (PastagemProduto pastagem in pastagens)
                {
                    // Same borrowing rule as in findPastagemProduto: the first same-product entry
                    // with a positive cycle wins.
                    if (pastagem.Sazonalidade_continuo && pastagens.Any(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0))
                    {
                        // Borrowing runs before the skip tests, and it scans the whole list. A
                        // continuous pasture that yields nothing itself, for instance one with
                        // null Producao, can therefore still pass its cycle length to another
                        // pasture of the same product.
                        pastagem.NumeroMesesCiclo = pastagens.First(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0).NumeroMesesCiclo;
                    }
                    // A non-continuous pasture with no planting date never reaches
                    // producaoProdutoAno, whatever its percentages and base yield are.
                    if (pastagem.DataPlantio == null && pastagem.Sazonalidade_continuo == false)
                    {
                        continue;
                    }
                    if (pastagem.Producao != null)
                    {
                        // With the dry-matter formula, a base of 2000 and a 15% month give 2000 ×
                        // 15 × 0.01 = 300. In this method only whether that value is positive
                        // matters; the amount itself is never kept.
                        decimal calcSazonalidadePasto = 0;
                        DateTime? dataPlantio = pastagem.DataPlantio;
                        bool plantioContinuo = false;
                        if (dataPlantio == null || dataPlantio != null && pastagem.Sazonalidade_continuo == true)
                        {
                            if (dataPlantio == null)
                            {
                                dataPlantio = inicioSafra;
                                plantioContinuo = true;
                            }
                            else if (dataPlantio.Value.Date.AddMonths(pastagem.NumeroMesesCiclo) <= inicioSafra)
                            {
                                dataPlantio = inicioSafra;
                                plantioContinuo = true;
                            }
                        }

                        // Up to twelve steps. A continuous pasture re-anchored at its cycle end
                        // starts partway into the year, so it takes fewer steps.
                        for (int i = 0; i < pastagem.Sazonalidade_percProd.Count; i++)
                        {
                            // Planted 2024-11-10, step i = 2 gives month 1, which falls in 2025.
                            // That is how a planting late in one year can qualify for the next.
                            int dataPlantioMonth = dataPlantio.Value.AddMonths(i).Month;
                            if (plantioContinuo == false && pastagem.Sazonalidade_continuo == true)
                            {
                                // The cycle end is compared with Dec 31. Planted 2024-09-01 with a
                                // 6-month cycle, it ends 2025-03-01, after 2024-12-31. For Ano
                                // 2024 this pasture never produces and is absent from the result.
                                if (dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Date <= fimSafra)
                                {
                                    plantioContinuo = true;
                                    dataPlantioMonth = dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Month;
                                    dataPlantio = inicioSafra;
                                    // For Ano 2025 the same pasture re-anchors with
                                    // dataPlantioMonth 3, so i becomes 2 and the steps for March
                                    // through December are read.
                                    i = dataPlantioMonth - 1;
                                }
                            }

                            if (pastagem.Sazonalidade_percProd[i] != null && plantioContinuo.Equals(pastagem.Sazonalidade_continuo))
                            {
                                if (pastagem.Sazonalidade_continuo)
                                {
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[dataPlantioMonth - 1].Value * (decimal)0.01;
                                }
                                else
                                {
                                    // Planted 2024-11-10 with percentages 10, 20 and 30 at indexes
                                    // 0 to 2: the November and December 2024 steps fall outside
                                    // Ano 2025. Step 2, January 2025, is the one that lists the
                                    // pasture for 2025.
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[i].Value * (decimal)0.01;
                                }
                            }
                            else
                            {
                                calcSazonalidadePasto = 0;
                            }


                            // A pasture whose percentages are all null or 0 never gets past this
                            // test, so it is never listed, even though its base Producao is set.
                            if (calcSazonalidadePasto > 0)
                            {
                                if (pastagem.DataTermino != null)
                                {
                                    // A termination date of 2025-03-18 becomes 2025-03-01, so
                                    // steps starting in April 2025 or later are dropped.
                                    DateTime dataInicioPasto = (pastagem.DataTermino.Value.Date.AddDays(-(pastagem.DataTermino.Value.Day - 1))).Date;
                                    // The step date is reduced to the first of its month by
                                    // subtracting the planting day minus one. Planted on the 10th,
                                    // 2025-04-10 becomes 2025-04-01, which is then compared with
                                    // the termination month's start.
                                    if (dataInicioPasto < (dataPlantio.Value.AddMonths(i).Date.AddDays(-(dataPlantio.Value.Day - 1))).Date)
                                    {
                                        // A skipped step cannot list the pasture, but an earlier
                                        // step inside the range may already have done so. The
                                        // pasture stays listed in that case.
                                        continue;
                                    }
                                }

                                // Same year window as findPastagemProduto, but with no month
                                // filter, so any productive month inside Ano qualifies.
                                if (dataPlantio.Value.AddMonths(i).Date >= inicioSafra && dataPlantio.Value.AddMonths(i).Date <= fimSafra)
                                {
                                    // Several months can qualify for the same pasture; this check
                                    // keeps one entry per pasture.
                                    if (producaoProdutoAno.Where(x => x.IDPastagemProduto == pastagem.IDPastagemProduto).Count() == 0)
                                        producaoProdutoAno.Add(new PastagemProduto { IDProduto = pastagem.IDProduto, IDPastagemProduto = pastagem.IDPastagemProduto, Descricao_Produto = pastagem.Descricao_Produto });
                                }
                            }
                        }
                    }
                }

                // Entries follow the order in which their pasture first qualified, which is the
                // query's row order. Each pasture ID appears once.
                return producaoProdutoAno;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Totals per product and calendar month for Ano, summed over every pasture of that product
        /// in the inspection. Returns null on any exception.
        /// </summary>
        public List<PastagemProdutoMes> findPastagemProdutoMes(Int64 IDParceiro, Int64 IDVistoria, int Ano)
        {
            int divide = 100;
            try
            {
                // Same query and parameters as GetListPastagensProdutoresAno. Only what is kept
                // from the walked months differs.
                List<PastagemProdutoMes> listaMesesFixos = Select<PastagemProdutoMes>(@"SELECT IDPASTAGEMPRODUTO AS IDPASTAGEMPRODUTO, 
                                                                                    PP.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 
                                                                                    PP.DATACADASTRO AS DATACADASTRO,  
                                                                                    PP.AREA AS AREA, 
                                                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                                                    PP.IDPRODUTO AS IDPRODUTO,
                                                                                    PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                                                    SP.PRODUTIVIDADE AS PRODUTIVIDADE, 
                                                                                    CP.MATERIASECA AS MATERIASECA, 
                                                                                    CP.PROTEINABRUTA AS PROTEINABRUTA, 
                                                                                    CP.NUTDIGTOTAIS AS NUTDIGTOTAIS, 
                                                                                    PP.DATAPLANTIO AS DATAPLANTIO, 
                                                                                    SP.MES1_PROD AS MES1_PROD, 
                                                                                    SP.MES2_PROD AS MES2_PROD, 
                                                                                    SP.MES3_PROD AS MES3_PROD, 
                                                                                    SP.MES4_PROD AS MES4_PROD, 
                                                                                    SP.MES5_PROD AS MES5_PROD, 
                                                                                    SP.MES6_PROD AS MES6_PROD, 
                                                                                    SP.MES7_PROD AS MES7_PROD, 
                                                                                    SP.MES8_PROD AS MES8_PROD, 
                                                                                    SP.MES9_PROD AS MES9_PROD, 
                                                                                    SP.MES10_PROD AS MES10_PROD, 
                                                                                    SP.MES11_PROD AS MES11_PROD, 
                                                                                    SP.MES12_PROD AS MES12_PROD, 
                                                                                    COALESCE(SP.CONTINUO, 1) = 1 AS CONTINUO, 
                                                                                    PP.DATATERMINO AS DATATERMINO
                                                                               FROM PASTAGEMPRODUTO PP
                                                                              INNER JOIN PRODUTO ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM 
                                                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO 
                                                                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VRL.IDATENDIMENTO 
                                                                               LEFT JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                               LEFT JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              WHERE ATENDIMENTO.IDPARCEIRO = ? AND PP.IDVISTORIAREBANHOLEITEIRO = ?", new object[] { IDParceiro, IDVistoria }, "");
                // Working entries, one per query row. The method returns separate
                // PastagemProdutoMes aggregates, one per product, not these entries.
                List<PastagemProduto> pastagens = new List<PastagemProduto>();
                foreach (PastagemProdutoMes pastagemMes in listaMesesFixos)
                {
                    List<decimal?> Sazonalidade_percProd = new List<decimal?>();
                    Sazonalidade_percProd.Add(pastagemMes.producao_jan);
                    Sazonalidade_percProd.Add(pastagemMes.producao_fev);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mar);
                    Sazonalidade_percProd.Add(pastagemMes.producao_abr);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mai);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jun);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jul);
                    Sazonalidade_percProd.Add(pastagemMes.producao_ago);
                    Sazonalidade_percProd.Add(pastagemMes.producao_set);
                    Sazonalidade_percProd.Add(pastagemMes.producao_out);
                    Sazonalidade_percProd.Add(pastagemMes.producao_nov);
                    Sazonalidade_percProd.Add(pastagemMes.producao_dez);
                    int NumeroMesesCiclo = 0;
                    // Cycle length is set for continuous products only; the last month with a
                    // value sets it.
                    if (pastagemMes.continuo == true)
                    {
                        if (pastagemMes.producao_jan != null)
                        {
                            NumeroMesesCiclo = 1;
                        }
                        if (pastagemMes.producao_fev != null)
                        {
                            NumeroMesesCiclo = 2;
                        }
                        if (pastagemMes.producao_mar != null)
                        {
                            NumeroMesesCiclo = 3;
                        }
                        if (pastagemMes.producao_abr != null)
                        {
                            NumeroMesesCiclo = 4;
                        }
                        if (pastagemMes.producao_mai != null)
                        {
                            NumeroMesesCiclo = 5;
                        }
                        if (pastagemMes.producao_jun != null)
                        {
                            NumeroMesesCiclo = 6;
                        }
                        if (pastagemMes.producao_jul != null)
                        {
                            NumeroMesesCiclo = 7;
                        }
                        if (pastagemMes.producao_ago != null)
                        {
                            NumeroMesesCiclo = 8;
                        }
                        if (pastagemMes.producao_set != null)
                        {
                            NumeroMesesCiclo = 9;
                        }
                        if (pastagemMes.producao_out != null)
                        {
                            NumeroMesesCiclo = 10;
                        }
                        if (pastagemMes.producao_nov != null)
                        {
                            NumeroMesesCiclo = 11;
                        }
                        if (pastagemMes.producao_dez != null)
                        {
                            NumeroMesesCiclo = 12;
                        }
                    }

                    // Same dry-matter formula as GetListPastagensProdutoresAno: 20 × 5 × 80 × 25 /
                    // 100 = 2000. Null in any factor leaves Producao null and the entry
                    // contributes nothing.
                    pastagens.Add(new PastagemProduto()
                    {
                        IDPastagemProduto = pastagemMes.IDPastagemProduto,
                        IDVistoriaRebanhoLeiteiro = pastagemMes.IDVistoriaRebanhoLeiteiro,
                        DataCadastro = pastagemMes.DataCadastro,
                        Area = pastagemMes.Area,
                        IDIndiceProdutPastagem = pastagemMes.IDIndiceProdutPastagem,
                        IDProduto = pastagemMes.IDProduto,
                        Descricao_Produto = pastagemMes.Descricao_Produto,
                        ValorMaximo = pastagemMes.ValorMaximo,
                        Sazonalidade_produtividade = pastagemMes.Produtividade,
                        Producao = pastagemMes.Produtividade == null ? null : (((pastagemMes.Produtividade * pastagemMes.Area * pastagemMes.ValorMaximo) * pastagemMes.materiaSeca)) / divide,
                        MateriaSeca = pastagemMes.materiaSeca,
                        ProteinaBruta = pastagemMes.proteinaBruta,
                        NutDigTotais = pastagemMes.nutDigTotais,
                        DataPlantio = pastagemMes.DataPlantio,
                        Sazonalidade_continuo = pastagemMes.continuo,
                        DataTermino = pastagemMes.DataTermino,
                        Sazonalidade_percProd = Sazonalidade_percProd,
                        NumeroMesesCiclo = NumeroMesesCiclo
                    });
                }

                // One aggregate per product, in the order each product first appears among the
                // pastures. Every month, area and total field starts unset and is only ever
                // written by addition.
                List<PastagemProdutoMes> producaoMensal = new List<PastagemProdutoMes>();
                DateTime inicioSafra = new DateTime(Ano, 1, 1).Date;
                DateTime fimSafra = new DateTime(Ano, 12, 31).Date;
                foreach (PastagemProduto pastagem in pastagens)
                {
                    // Same borrowing rule as findPastagemProduto, applied before the aggregate
                    // lookup.
                    if (pastagem.Sazonalidade_continuo && pastagens.Any(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0))
                    {
                        pastagem.NumeroMesesCiclo = pastagens.First(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0).NumeroMesesCiclo;
                    }
                    // The product's aggregate is created before the skip checks, so every product
                    // in the inspection appears even with no yield. This also guarantees that the
                    // First call below finds it.
                    if (producaoMensal.Any(x => x.IDProduto == pastagem.IDProduto) == false)
                        producaoMensal.Add(new PastagemProdutoMes { IDProduto = pastagem.IDProduto, Descricao_Produto = pastagem.Descricao_Produto });
                    if (pastagem.DataPlantio == null && pastagem.Sazonalidade_continuo == false)
                    {
                        // A pasture skipped here still has its product's aggregate. That aggregate
                        // stays empty unless another pasture of the same product produces inside
                        // Ano.
                        continue;
                    }
                    // A null base Producao also leaves the aggregate as it was created, with its
                    // months and totals null.
                    if (pastagem.Producao != null)
                    {
                        // One aggregate is shared by all pastures of the same product, so their
                        // months add together.
                        PastagemProdutoMes infoVenda = producaoMensal.First(x => x.IDProduto == pastagem.IDProduto);
                        // infoVenda is a reference to the object held in producaoMensal, so the
                        // additions below change the returned aggregate directly.
                        decimal calcSazonalidadePasto = 0;
                        DateTime? dataPlantio = pastagem.DataPlantio;
                        // Reset for each pasture, so one pasture being anchored to Jan 1 has no
                        // effect on how the next pasture is walked.
                        bool plantioContinuo = false;
                        // Same start-month choice as findPastagemProduto: no date or an ended
                        // first cycle restarts on Jan 1.
                        if (dataPlantio == null || dataPlantio != null && pastagem.Sazonalidade_continuo == true)
                        {
                            if (dataPlantio == null)
                            {
                                // A continuous pasture with no date, base 2000, January percentage
                                // 12: for Ano 2024 it adds 2000 × 12 × 0.01 = 240 to producao_jan.
                                dataPlantio = inicioSafra;
                                plantioContinuo = true;
                            }
                            else if (dataPlantio.Value.Date.AddMonths(pastagem.NumeroMesesCiclo) <= inicioSafra)
                            {
                                dataPlantio = inicioSafra;
                                plantioContinuo = true;
                            }
                        }

                        // Within one pasture each calendar month is reached at most once. A
                        // month's total therefore grows only across pastures, or across LEFT JOIN
                        // copies of the same pasture, never across steps of one walk.
                        for (int i = 0; i < pastagem.Sazonalidade_percProd.Count; i++)
                        {
                            int dataPlantioMonth = dataPlantio.Value.AddMonths(i).Month;
                            if (plantioContinuo == false && pastagem.Sazonalidade_continuo == true)
                            {
                                // Same first-cycle switch as findPastagemProduto: fires on the
                                // first step or never, and jumps i to the cycle-end month.
                                if (dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Date <= fimSafra)
                                {
                                    plantioContinuo = true;
                                    dataPlantioMonth = dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Month;
                                    dataPlantio = inicioSafra;
                                    // Planted 2024-04-20 with a 3-month cycle, the cycle ends
                                    // 2024-07-20. For Ano 2024, i becomes 6 and July through
                                    // December are summed.
                                    i = dataPlantioMonth - 1;
                                }
                            }

                            if (pastagem.Sazonalidade_percProd[i] != null && plantioContinuo.Equals(pastagem.Sazonalidade_continuo))
                            {
                                if (pastagem.Sazonalidade_continuo)
                                {
                                    // A base of 2000 with a September percentage of 5 adds 2000 ×
                                    // 5 × 0.01 = 100 to producao_set.
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[dataPlantioMonth - 1].Value * (decimal)0.01;
                                }
                                else
                                {
                                    // Non-continuous example for Ano 2024: base 2000, planted
                                    // 2024-10-05, with 10, 20 and 30 at indexes 0 to 2. It adds
                                    // 200 to October, 400 to November and 600 to December, 1200 in
                                    // total.
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[i].Value * (decimal)0.01;
                                }
                            }
                            else
                            {
                                calcSazonalidadePasto = 0;
                            }

                            if (calcSazonalidadePasto > 0)
                            {
                                if (pastagem.DataTermino != null)
                                {
                                    // Continuing the example with a termination date of
                                    // 2024-11-20, the month start is 2024-11-01.
                                    DateTime dataInicioPasto = (pastagem.DataTermino.Value.Date.AddDays(-(pastagem.DataTermino.Value.Day - 1))).Date;
                                    // The December step starts 2024-12-01, which is after
                                    // 2024-11-01, so it is dropped. The pasture then adds only 200
                                    // + 400 = 600 to the totals.
                                    if (dataInicioPasto < (dataPlantio.Value.AddMonths(i).Date.AddDays(-(dataPlantio.Value.Day - 1))).Date)
                                    {
                                        continue;
                                    }
                                }

                                // Only months inside Ano are added; month and total use the same
                                // value.
                                if (dataPlantio.Value.AddMonths(i).Date >= inicioSafra && dataPlantio.Value.AddMonths(i).Date <= fimSafra)
                                {
                                    // dataPlantioMonth is the calendar month of this step. Months
                                    // that never receive a value stay null, not 0, because ?? 0
                                    // applies only when adding to a month.
                                    switch (dataPlantioMonth)
                                    {
                                        // dataPlantioMonth comes from DateTime.Month, so it is
                                        // always between 1 and 12 and one case always matches.
                                        // Each case touches only its own month pair.
                                        case 1:
                                            infoVenda.producao_jan = calcSazonalidadePasto + (infoVenda.producao_jan ?? 0);
                                            // Area is added once per productive month. A 5 ha
                                            // pasture producing in 3 months adds 5 to each of
                                            // those months and 15 to area_total.
                                            infoVenda.area_jan = pastagem.Area + (infoVenda.area_jan ?? 0);
                                            break;
                                        case 2:
                                            infoVenda.producao_fev = calcSazonalidadePasto + (infoVenda.producao_fev ?? 0);
                                            infoVenda.area_fev = pastagem.Area + (infoVenda.area_fev ?? 0);
                                            break;
                                        case 3:
                                            infoVenda.producao_mar = calcSazonalidadePasto + (infoVenda.producao_mar ?? 0);
                                            infoVenda.area_mar = pastagem.Area + (infoVenda.area_mar ?? 0);
                                            break;
                                        case 4:
                                            infoVenda.producao_abr = calcSazonalidadePasto + (infoVenda.producao_abr ?? 0);
                                            infoVenda.area_abr = pastagem.Area + (infoVenda.area_abr ?? 0);
                                            break;
                                        case 5:
                                            infoVenda.producao_mai = calcSazonalidadePasto + (infoVenda.producao_mai ?? 0);
                                            infoVenda.area_mai = pastagem.Area + (infoVenda.area_mai ?? 0);
                                            break;
                                        case 6:
                                            infoVenda.producao_jun = calcSazonalidadePasto + (infoVenda.producao_jun ?? 0);
                                            infoVenda.area_jun = pastagem.Area + (infoVenda.area_jun ?? 0);
                                            break;
                                        case 7:
                                            infoVenda.producao_jul = calcSazonalidadePasto + (infoVenda.producao_jul ?? 0);
                                            infoVenda.area_jul = pastagem.Area + (infoVenda.area_jul ?? 0);
                                            break;
                                        case 8:
                                            infoVenda.producao_ago = calcSazonalidadePasto + (infoVenda.producao_ago ?? 0);
                                            infoVenda.area_ago = pastagem.Area + (infoVenda.area_ago ?? 0);
                                            break;
                                        case 9:
                                            infoVenda.producao_set = calcSazonalidadePasto + (infoVenda.producao_set ?? 0);
                                            infoVenda.area_set = pastagem.Area + (infoVenda.area_set ?? 0);
                                            break;
                                        case 10:
                                            infoVenda.producao_out = calcSazonalidadePasto + (infoVenda.producao_out ?? 0);
                                            infoVenda.area_out = pastagem.Area + (infoVenda.area_out ?? 0);
                                            break;
                                        case 11:
                                            infoVenda.producao_nov = calcSazonalidadePasto + (infoVenda.producao_nov ?? 0);
                                            infoVenda.area_nov = pastagem.Area + (infoVenda.area_nov ?? 0);
                                            break;
                                        case 12:
                                            infoVenda.producao_dez = calcSazonalidadePasto + (infoVenda.producao_dez ?? 0);
                                            infoVenda.area_dez = pastagem.Area + (infoVenda.area_dez ?? 0);
                                            break;
                                    }
                                    // producao_total accumulates the same amounts as the month
                                    // fields, so it equals their sum.
                                    infoVenda.producao_total = calcSazonalidadePasto + (infoVenda.producao_total ?? 0);
                                    // pastagem.Area is never null on this path: a null Area would
                                    // have left Producao null, and the pasture would have been
                                    // skipped before reaching the walk.
                                    infoVenda.area_total = pastagem.Area + (infoVenda.area_total ?? 0);
                                }
                            }
                        }
                    }
                }
                // Products whose pastures never produced in Ano are still listed, with every month
                // and total null.
                return producaoMensal;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns twelve items, one per month. valor is the herd's monthly dry-matter need less
        /// the diet rows counted below. valorAux is that figure less each month's ration and
        /// silage. Every month is taken as 30 days, and all months share one valor.
        /// </summary>
        public List<com.pelnedex.crm.domain.consulta.Item> preencheNecessidadeList(Int64 IDVistoriaRebanhoLeiteiro, int Ano, string categoriaAnimal)
        {
            // Collects the daily need of the herd groups first. The milk part and the 30-day
            // scaling are applied once, after the group loop.
            decimal consumo = 0;
            // One animal unit weight for the whole inspection, applied to every herd group.
            decimal pesoUnidadeAnimal = (decimal)vistoriaRebanhoLeiteiroDAO.findPesoUnidadeAnimal(IDVistoriaRebanhoLeiteiro);
            // Herd groups of the inspection, filtered by categoriaAnimal. The milk query and the
            // diet query below take the same category, so all three parts describe the same
            // animals.
            List<com.pelnedex.crm.domain.rebanholeiteiro.RebanhoLeiteiro> rebanhoLeiteiros = rebanhoLeiteiroDAO.SelectPorIDVistoriaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro, categoriaAnimal);

            // With no groups, consumo stays 0 through this block, and the monthly need comes only
            // from the milk part.
            if(rebanhoLeiteiros != null && rebanhoLeiteiros.Count > 0)
            {
                foreach(com.pelnedex.crm.domain.rebanholeiteiro.RebanhoLeiteiro rebanhoLeiteiro in rebanhoLeiteiros)
                {
                    // UA = animals × percentualConsumoUA / 100: 40 × 75 / 100 = 30. A null
                    // percentage gives UA 0, so that group adds nothing.
                    decimal numeroAnimais = (decimal)rebanhoLeiteiro.NumeroAnimais;
                    // percentualConsumoUA 75 gives 0.75.
                    decimal VariabelValue = rebanhoLeiteiro.percentualConsumoUA == null ? 0 : (decimal)rebanhoLeiteiro.percentualConsumoUA / 100;
                    decimal UA = numeroAnimais * VariabelValue;
                    // Without a consumption row every group adds 0 and the milk part below is 0 as
                    // well. The need is then 0 before any diet deduction, which can only make it
                    // negative.
                    if (consumoRebanhoLeiteiro != null)
                    {
                        // A group counts only when a consumption row exists and
                        // controleConsumoNecessidade is true; a null ConsumoBase_Raca adds 0.
                        // Example: 0.025 × 450 × 30 × 100 / 100 = 337.5.
                        if (rebanhoLeiteiro.controleConsumoNecessidade == true)
                            consumo += ((consumoRebanhoLeiteiro.ManutencaoMateriaSeca * pesoUnidadeAnimal * UA) * ((decimal)(rebanhoLeiteiro.ConsumoBase_Raca == null ? 0 : rebanhoLeiteiro.ConsumoBase_Raca) / 100));
                    }
                }
            }
            // Read even when no herd groups were found, with the same category filter.
            decimal consumoLeite = rebanhoLeiteiroDAO.findProducaoLeiteRebanho(IDVistoriaRebanhoLeiteiro, categoriaAnimal);
            // Adds the milk part, then scales the daily figure to a 30-day month: (337.5 + 0.4 ×
            // 25) × 30 = 10425. With no consumption row the milk part is 0.
            consumo = (consumo + (consumoRebanhoLeiteiro == null ? 0 : consumoRebanhoLeiteiro.ProdLeiteMateriaSeca * consumoLeite)) * 30;
            // All twelve items start with the same valor. valorAux starts at 0 so that the diet
            // loop can add each month's ration and silage amounts to it.
            List<com.pelnedex.crm.domain.consulta.Item> RequestList = new List<com.pelnedex.crm.domain.consulta.Item>();
            // Index i of RequestList is month i + 1. The diet loop below reads RequestList[i] for
            // month i + 1 and relies on this order.
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 1, descricao = "Jan", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 2, descricao = "Fev", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 3, descricao = "Mar", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 4, descricao = "Abr", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 5, descricao = "Mai", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 6, descricao = "Jun", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 7, descricao = "Jul", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 8, descricao = "Ago", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 9, descricao = "Set", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 10, descricao = "Out", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 11, descricao = "Nov", valor = consumo, valorAux = 0 });
            RequestList.Add(new com.pelnedex.crm.domain.consulta.Item { id = 12, descricao = "Dez", valor = consumo, valorAux = 0 });
            // Diet summary for the inspection, year and category. Ano affects the need only
            // through this query.
            List<com.pelnedex.crm.domain.rebanholeiteiro.ResumoProdutoDietaRebanhoLeiteiro> resumoProdutoDieta = dietaRebanhoLeiteiroDAO.findResumoProdutoDietaRebanhoLeiteiro(IDVistoriaRebanhoLeiteiro, Ano, categoriaAnimal);
            // The same 30-day month used as the multiplier for consumo.
            int numeroDiasMes = 30;
            // A non-empty list whose rows are all skipped below ends like the else branch:
            // valorAux stays 0 and becomes consumo − 0.
            if (resumoProdutoDieta != null && resumoProdutoDieta.Count > 0)
            {
                // Each diet row lowers the one shared consumo and adds its monthly figures to
                // valorAux. Two rows that each have ration 2 and silage 3 in a month give that
                // month (2 + 3) × 30 × 2 = 300.
                foreach (com.pelnedex.crm.domain.rebanholeiteiro.ResumoProdutoDietaRebanhoLeiteiro resumoProdutoDietaImt in resumoProdutoDieta)
                {
                    // Products for which ProdutoIsSilagemOrRacaoOrFenoOrPreSecado returns true are
                    // skipped entirely: they are neither deducted from consumo nor added to
                    // valorAux. Rows with a null IDProduto are not checked and always count.
                    if (resumoProdutoDietaImt.IDProduto != null && ComposicaoProdutoRepository.Instance.ProdutoIsSilagemOrRacaoOrFenoOrPreSecado((long)resumoProdutoDietaImt.IDProduto))
                        continue;
                    // Deducts the row's daily dry matter over 30 days from the one need shared by
                    // all months: 10 × 0.3 × 30 = 90, so 10425 becomes 10335.
                    if (resumoProdutoDietaImt.Consumo != null)
                        consumo -= ((decimal)resumoProdutoDietaImt.Consumo * ((decimal)resumoProdutoDietaImt.MateriaSeca) * 30);
                    // Twelve fixed months, matching the twelve items built above by position.
                    for (int i = 0; i < 12; i++)
                    {
                        // consumoMes must hold an entry for every month 1–12; otherwise First
                        // throws InvalidOperationException.
                        com.pelnedex.crm.domain.rebanholeiteiro.ConsumoMes consumosMes = resumoProdutoDietaImt.consumoMes.First(x => x.mes == i + 1);
                        // The item is a reference to the object in RequestList, so the update
                        // below takes effect without writing back to the list slot.
                        com.pelnedex.crm.domain.consulta.Item item = RequestList[i];
                        // Ration plus silage for the month, over 30 days, summed across diet rows:
                        // (2 + 3) × 30 = 150.
                        item.valorAux = item.valorAux + (consumosMes.consumoRacao + consumosMes.consumoSilagem) * numeroDiasMes;
                    }
                }
                // Runs only after every diet row has been processed, so consumo holds its final
                // deduction before being copied. valorAux becomes need minus ration and silage:
                // 10335 − 150 = 10185.
                foreach (com.pelnedex.crm.domain.consulta.Item item in RequestList)
                {
                    // Nothing clamps consumo. Diet rows that exceed the need leave valor negative
                    // in all twelve months.
                    item.valor = consumo;
                    // valorAux starts at 0 and only grows by addition, so it is null here only if
                    // an added ration or silage amount was null. Such a month keeps null.
                    if (item.valorAux != null)
                        item.valorAux = consumo - (decimal)item.valorAux;
                }
            }
            else
            {
                // With no diet rows, valor and valorAux both equal the full need.
                foreach (com.pelnedex.crm.domain.consulta.Item item in RequestList)
                {
                    // valor already holds consumo from construction, so only valorAux is set.
                    item.valorAux = consumo;
                }
            }
            // Always twelve items in month order, whether or not any herd group or diet row was
            // found.
            return RequestList;
        }

        /// <summary>
        /// Monthly totals per product for the partner across its inspections. Returns an empty list
        /// when no rows match, and null on any exception.
        /// </summary>
        public List<PastagemProdutoMes> findPastagemProdutoMesSuperior(Int64 IDParceiro, int Ano)
        {
            // Unlike the other yield methods, neither the inspection nor the year filters the
            // query. Pastures from every inspection of the partner are walked, and Ano only limits
            // which months count.
            try
            {
                // The first half returns the partner's pastures when the partner has no superior.
                // The second half returns the same partner's pastures when at least one partner
                // names it as superior. Both halves filter on the given partner, so IDParceiro is
                // bound twice, once per half. UNION drops duplicate rows, so a partner with
                // several subordinates still gets each pasture once.
                List<PastagemProdutoMes> listaMesesFixos = Select<PastagemProdutoMes>(@"SELECT IDPASTAGEMPRODUTO AS IDPASTAGEMPRODUTO, 
                                                                                    PP.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 
                                                                                    PP.DATACADASTRO AS DATACADASTRO,  
                                                                                    PP.AREA AS AREA, 
                                                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                                                    PP.IDPRODUTO AS IDPRODUTO,
                                                                                    PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                                                    SP.PRODUTIVIDADE AS PRODUTIVIDADE, 
                                                                                    CP.MATERIASECA AS MATERIASECA, 
                                                                                    CP.PROTEINABRUTA AS PROTEINABRUTA, 
                                                                                    CP.NUTDIGTOTAIS AS NUTDIGTOTAIS, 
                                                                                    PP.DATAPLANTIO AS DATAPLANTIO, 
                                                                                    SP.MES1_PROD AS MES1_PROD, 
                                                                                    SP.MES2_PROD AS MES2_PROD, 
                                                                                    SP.MES3_PROD AS MES3_PROD, 
                                                                                    SP.MES4_PROD AS MES4_PROD, 
                                                                                    SP.MES5_PROD AS MES5_PROD, 
                                                                                    SP.MES6_PROD AS MES6_PROD, 
                                                                                    SP.MES7_PROD AS MES7_PROD, 
                                                                                    SP.MES8_PROD AS MES8_PROD, 
                                                                                    SP.MES9_PROD AS MES9_PROD, 
                                                                                    SP.MES10_PROD AS MES10_PROD, 
                                                                                    SP.MES11_PROD AS MES11_PROD, 
                                                                                    SP.MES12_PROD AS MES12_PROD, 
                                                                                    COALESCE(SP.CONTINUO, 1) = 1 AS CONTINUO, 
                                                                                    PP.DATATERMINO AS DATATERMINO
                                                                               FROM PASTAGEMPRODUTO  PP
                                                                              INNER JOIN PRODUTO ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM  
                                                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO  
                                                                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VRL.IDATENDIMENTO  
                                                                               LEFT JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                               LEFT JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN PARCEIRO P ON P.IDPARCEIRO = ATENDIMENTO.IDPARCEIRO 
                                                                                                   AND P.IDPARCEIROSUPERIOR IS NULL
                                                                              WHERE ATENDIMENTO.IDPARCEIRO = ?
                                                                             UNION
                                                                             SELECT IDPASTAGEMPRODUTO AS IDPASTAGEMPRODUTO, 
                                                                                    PP.IDVISTORIAREBANHOLEITEIRO AS IDVISTORIAREBANHOLEITEIRO, 
                                                                                    PP.DATACADASTRO AS DATACADASTRO,  
                                                                                    PP.AREA AS AREA, 
                                                                                    IPP.IDINDICEPRODUTPASTAGEM AS IDINDICEPRODUTPASTAGEM, 
                                                                                    PP.IDPRODUTO AS IDPRODUTO,
                                                                                    PRODUTO.DESCRICAO AS DESCRICAO_PRODUTO, 
                                                                                    IPP.VALORMAXIMO AS VALORMAXIMO, 
                                                                                    SP.PRODUTIVIDADE AS PRODUTIVIDADE, 
                                                                                    CP.MATERIASECA AS MATERIASECA, 
                                                                                    CP.PROTEINABRUTA AS PROTEINABRUTA, 
                                                                                    CP.NUTDIGTOTAIS AS NUTDIGTOTAIS, 
                                                                                    PP.DATAPLANTIO AS DATAPLANTIO, 
                                                                                    SP.MES1_PROD AS MES1_PROD, 
                                                                                    SP.MES2_PROD AS MES2_PROD, 
                                                                                    SP.MES3_PROD AS MES3_PROD, 
                                                                                    SP.MES4_PROD AS MES4_PROD, 
                                                                                    SP.MES5_PROD AS MES5_PROD, 
                                                                                    SP.MES6_PROD AS MES6_PROD, 
                                                                                    SP.MES7_PROD AS MES7_PROD, 
                                                                                    SP.MES8_PROD AS MES8_PROD, 
                                                                                    SP.MES9_PROD AS MES9_PROD, 
                                                                                    SP.MES10_PROD AS MES10_PROD, 
                                                                                    SP.MES11_PROD AS MES11_PROD, 
                                                                                    SP.MES12_PROD AS MES12_PROD, 
                                                                                    COALESCE(SP.CONTINUO, 1) = 1 AS CONTINUO, 
                                                                                    PP.DATATERMINO AS DATATERMINO
                                                                               FROM PASTAGEMPRODUTO  PP
                                                                              INNER JOIN PRODUTO ON PP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN INDICEPRODUTPASTAGEM IPP ON IPP.IDINDICEPRODUTPASTAGEM = PP.IDINDICEPRODUTPASTAGEM  
                                                                              INNER JOIN VISTORIAREBANHOLEITEIRO VRL ON VRL.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO  
                                                                              INNER JOIN ATENDIMENTO ON ATENDIMENTO.IDATENDIMENTO = VRL.IDATENDIMENTO  
                                                                               LEFT JOIN SAZONALIDADEPRODUTO SP ON SP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                               LEFT JOIN COMPOSICAOPRODUTO CP ON CP.IDPRODUTO = PRODUTO.IDPRODUTO 
                                                                              INNER JOIN PARCEIRO P ON P.IDPARCEIROSUPERIOR = ATENDIMENTO.IDPARCEIRO
                                                                              WHERE ATENDIMENTO.IDPARCEIRO = ?", new object[] { IDParceiro, IDParceiro }, "");
                // An empty result returns an empty list here, before any walk, as opposed to null
                // on exception.
                if (listaMesesFixos == null || listaMesesFixos.Count == 0)
                {
                    // A partner that has a superior and no subordinates matches neither half of
                    // the UNION, so it ends here with an empty list.
                    return new List<PastagemProdutoMes>();
                }
                List<PastagemProduto> pastagens = new List<PastagemProduto>();
                // UNION also merges identical rows within one half. Two seasonality or composition
                // rows that have the same selected values for a product leave one copy of the
                // pasture instead of two.
                foreach (PastagemProdutoMes pastagemMes in listaMesesFixos)
                {
                    List<decimal?> Sazonalidade_percProd = new List<decimal?>();
                    Sazonalidade_percProd.Add(pastagemMes.producao_jan);
                    Sazonalidade_percProd.Add(pastagemMes.producao_fev);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mar);
                    Sazonalidade_percProd.Add(pastagemMes.producao_abr);
                    Sazonalidade_percProd.Add(pastagemMes.producao_mai);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jun);
                    Sazonalidade_percProd.Add(pastagemMes.producao_jul);
                    Sazonalidade_percProd.Add(pastagemMes.producao_ago);
                    Sazonalidade_percProd.Add(pastagemMes.producao_set);
                    Sazonalidade_percProd.Add(pastagemMes.producao_out);
                    Sazonalidade_percProd.Add(pastagemMes.producao_nov);
                    Sazonalidade_percProd.Add(pastagemMes.producao_dez);
                    int NumeroMesesCiclo = 0;
                    // Cycle length is set for continuous products only, using the
                    // last-filled-month rule.
                    if (pastagemMes.continuo == true)
                    {
                        if (pastagemMes.producao_jan != null)
                        {
                            NumeroMesesCiclo = 1;
                        }
                        if (pastagemMes.producao_fev != null)
                        {
                            NumeroMesesCiclo = 2;
                        }
                        if (pastagemMes.producao_mar != null)
                        {
                            NumeroMesesCiclo = 3;
                        }
                        if (pastagemMes.producao_abr != null)
                        {
                            NumeroMesesCiclo = 4;
                        }
                        if (pastagemMes.producao_mai != null)
                        {
                            NumeroMesesCiclo = 5;
                        }
                        if (pastagemMes.producao_jun != null)
                        {
                            NumeroMesesCiclo = 6;
                        }
                        if (pastagemMes.producao_jul != null)
                        {
                            NumeroMesesCiclo = 7;
                        }
                        if (pastagemMes.producao_ago != null)
                        {
                            NumeroMesesCiclo = 8;
                        }
                        if (pastagemMes.producao_set != null)
                        {
                            NumeroMesesCiclo = 9;
                        }
                        if (pastagemMes.producao_out != null)
                        {
                            NumeroMesesCiclo = 10;
                        }
                        if (pastagemMes.producao_nov != null)
                        {
                            NumeroMesesCiclo = 11;
                        }
                        if (pastagemMes.producao_dez != null)
                        {
                            NumeroMesesCiclo = 12;
                        }
                    }

                    // Unlike findPastagemProdutoMes, Producao here leaves out dry matter: 20 × 5 ×
                    // 80 / 100 = 80. Per-month values below are therefore on that basis.
                    pastagens.Add(new PastagemProduto
                    {
                        IDPastagemProduto = pastagemMes.IDPastagemProduto,
                        IDVistoriaRebanhoLeiteiro = pastagemMes.IDVistoriaRebanhoLeiteiro,
                        DataCadastro = pastagemMes.DataCadastro,
                        Area = pastagemMes.Area,
                        IDIndiceProdutPastagem = pastagemMes.IDIndiceProdutPastagem,
                        IDProduto = pastagemMes.IDProduto,
                        Descricao_Produto = pastagemMes.Descricao_Produto,
                        ValorMaximo = pastagemMes.ValorMaximo,
                        Sazonalidade_produtividade = pastagemMes.Produtividade,
                        Producao = pastagemMes.Produtividade == null ? null : pastagemMes.Produtividade * pastagemMes.Area * pastagemMes.ValorMaximo / 100,
                        MateriaSeca = pastagemMes.materiaSeca,
                        ProteinaBruta = pastagemMes.proteinaBruta,
                        NutDigTotais = pastagemMes.nutDigTotais,
                        DataPlantio = pastagemMes.DataPlantio,
                        Sazonalidade_continuo = pastagemMes.continuo,
                        DataTermino = pastagemMes.DataTermino,
                        Sazonalidade_percProd = Sazonalidade_percProd,
                        NumeroMesesCiclo = NumeroMesesCiclo
                    });
                }

                // One aggregate per product across all of the partner's inspections, so pastures
                // of the same product from different inspections add into the same months.
                List<PastagemProdutoMes> producaoMensal = new List<PastagemProdutoMes>();
                DateTime inicioSafra = new DateTime(Ano, 1, 1).Date;
                DateTime fimSafra = new DateTime(Ano, 12, 31).Date;
                foreach (PastagemProduto pastagem in pastagens)
                {
                    // All of the partner's pastures share this list, so a borrowed cycle length
                    // can come from a pasture in another inspection.
                    if (pastagem.Sazonalidade_continuo && pastagens.Any(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0))
                    {
                        pastagem.NumeroMesesCiclo = pastagens.First(x => x.IDProduto == pastagem.IDProduto && x.NumeroMesesCiclo > 0).NumeroMesesCiclo;
                    }
                    // Same up-front aggregate as findPastagemProdutoMes: every product appears
                    // even with no yield.
                    if (producaoMensal.Any(x => x.IDProduto == pastagem.IDProduto) == false)
                        producaoMensal.Add(new PastagemProdutoMes { IDProduto = pastagem.IDProduto, Descricao_Produto = pastagem.Descricao_Produto });
                    if (pastagem.DataPlantio == null && pastagem.Sazonalidade_continuo == false)
                    {
                        continue;
                    }
                    if (pastagem.Producao != null)
                    {
                        PastagemProdutoMes infoVenda = producaoMensal.First(x => x.IDProduto == pastagem.IDProduto);
                        decimal calcSazonalidadePasto = 0;
                        DateTime? dataPlantio = pastagem.DataPlantio;
                        bool plantioContinuo = false;
                        if (dataPlantio == null || dataPlantio != null && pastagem.Sazonalidade_continuo == true)
                        {
                            if (dataPlantio == null)
                            {
                                dataPlantio = inicioSafra;
                                plantioContinuo = true;
                            }
                            else if (dataPlantio.Value.Date.AddMonths(pastagem.NumeroMesesCiclo) <= inicioSafra)
                            {
                                dataPlantio = inicioSafra;
                                // Planted 2022-05-01 with a 12-month cycle, the cycle ends
                                // 2023-05-01, so for Ano 2024 the walk starts at January in
                                // calendar-month mode.
                                plantioContinuo = true;
                            }
                        }

                        for (int i = 0; i < pastagem.Sazonalidade_percProd.Count; i++)
                        {
                            int dataPlantioMonth = dataPlantio.Value.AddMonths(i).Month;
                            if (plantioContinuo == false && pastagem.Sazonalidade_continuo == true)
                            {
                                // Same first-cycle switch as findPastagemProduto.
                                if (dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Date <= fimSafra)
                                {
                                    plantioContinuo = true;
                                    dataPlantioMonth = dataPlantio.Value.AddMonths(pastagem.NumeroMesesCiclo).Month;
                                    dataPlantio = inicioSafra;
                                    // Planted 2023-11-01 with a 4-month cycle, the cycle ends
                                    // 2024-03-01. For Ano 2024, i becomes 2 and March through
                                    // December are read by calendar month.
                                    i = dataPlantioMonth - 1;
                                }
                            }

                            if (pastagem.Sazonalidade_percProd[i] != null && plantioContinuo.Equals(pastagem.Sazonalidade_continuo))
                            {
                                if (pastagem.Sazonalidade_continuo)
                                {
                                    // On this base, which leaves out dry matter, a 10% month gives
                                    // 80 × 10 × 0.01 = 8. findPastagemProdutoMes would add 2000 ×
                                    // 10 × 0.01 = 200 for the same pasture with materiaSeca 25.
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[dataPlantioMonth - 1].Value * (decimal)0.01;
                                }
                                else
                                {
                                    calcSazonalidadePasto = pastagem.Producao.Value * pastagem.Sazonalidade_percProd[i].Value * (decimal)0.01;
                                }
                            }
                            else
                            {
                                calcSazonalidadePasto = 0;
                            }


                            if (calcSazonalidadePasto > 0)
                            {
                                if (pastagem.DataTermino != null)
                                {
                                    DateTime dataInicioPasto = (pastagem.DataTermino.Value.Date.AddDays(-(pastagem.DataTermino.Value.Day - 1))).Date;
                                    if (dataInicioPasto < (dataPlantio.Value.AddMonths(i).Date.AddDays(-(dataPlantio.Value.Day - 1))).Date)
                                    {
                                        continue;
                                    }
                                }

                                // Steps from a planting before Ano, such as November and December
                                // of the previous year, fail this test and add nothing.
                                if (dataPlantio.Value.AddMonths(i).Date >= inicioSafra && dataPlantio.Value.AddMonths(i).Date <= fimSafra)
                                {
                                    switch (dataPlantioMonth)
                                    {
                                        case 1:
                                            infoVenda.producao_jan = calcSazonalidadePasto + (infoVenda.producao_jan ?? 0);
                                            // Area is added once per productive month, as in
                                            // findPastagemProdutoMes.
                                            infoVenda.area_jan = pastagem.Area + (infoVenda.area_jan ?? 0);
                                            break;
                                        case 2:
                                            infoVenda.producao_fev = calcSazonalidadePasto + (infoVenda.producao_fev ?? 0);
                                            infoVenda.area_fev = pastagem.Area + (infoVenda.area_fev ?? 0);
                                            break;
                                        case 3:
                                            infoVenda.producao_mar = calcSazonalidadePasto + (infoVenda.producao_mar ?? 0);
                                            infoVenda.area_mar = pastagem.Area + (infoVenda.area_mar ?? 0);
                                            break;
                                        case 4:
                                            infoVenda.producao_abr = calcSazonalidadePasto + (infoVenda.producao_abr ?? 0);
                                            infoVenda.area_abr = pastagem.Area + (infoVenda.area_abr ?? 0);
                                            break;
                                        case 5:
                                            infoVenda.producao_mai = calcSazonalidadePasto + (infoVenda.producao_mai ?? 0);
                                            infoVenda.area_mai = pastagem.Area + (infoVenda.area_mai ?? 0);
                                            break;
                                        case 6:
                                            infoVenda.producao_jun = calcSazonalidadePasto + (infoVenda.producao_jun ?? 0);
                                            infoVenda.area_jun = pastagem.Area + (infoVenda.area_jun ?? 0);
                                            break;
                                        case 7:
                                            infoVenda.producao_jul = calcSazonalidadePasto + (infoVenda.producao_jul ?? 0);
                                            infoVenda.area_jul = pastagem.Area + (infoVenda.area_jul ?? 0);
                                            break;
                                        case 8:
                                            infoVenda.producao_ago = calcSazonalidadePasto + (infoVenda.producao_ago ?? 0);
                                            infoVenda.area_ago = pastagem.Area + (infoVenda.area_ago ?? 0);
                                            break;
                                        case 9:
                                            infoVenda.producao_set = calcSazonalidadePasto + (infoVenda.producao_set ?? 0);
                                            infoVenda.area_set = pastagem.Area + (infoVenda.area_set ?? 0);
                                            break;
                                        case 10:
                                            infoVenda.producao_out = calcSazonalidadePasto + (infoVenda.producao_out ?? 0);
                                            infoVenda.area_out = pastagem.Area + (infoVenda.area_out ?? 0);
                                            break;
                                        case 11:
                                            infoVenda.producao_nov = calcSazonalidadePasto + (infoVenda.producao_nov ?? 0);
                                            infoVenda.area_nov = pastagem.Area + (infoVenda.area_nov ?? 0);
                                            break;
                                        case 12:
                                            infoVenda.producao_dez = calcSazonalidadePasto + (infoVenda.producao_dez ?? 0);
                                            infoVenda.area_dez = pastagem.Area + (infoVenda.area_dez ?? 0);
                                            break;
                                    }
                                    infoVenda.producao_total = calcSazonalidadePasto + (infoVenda.producao_total ?? 0);
                                    // As in findPastagemProdutoMes, Area is not null here, because
                                    // a null Area would have left Producao null.
                                    infoVenda.area_total = pastagem.Area + (infoVenda.area_total ?? 0);
                                }
                            }
                        }
                    }
                }
                // Each product appears once, in the order its first pasture came back from the
                // query.
                return producaoMensal;
            }
            catch
            {
                return null;
            }
        }
    }
}
