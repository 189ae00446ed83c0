/*
 * Reads and writes planting plans kept in the TALHAO table of the local SQLite database, using the
 * insert, update, delete and select helpers inherited from Repository<PlanoPlantio>. Inserts take
 * a fresh id from DralaTra first, and a plan that other records still reference cannot be deleted;
 * otherwise its child rows are removed before the plan row itself. Reads join each plan with its
 * season, physical plot, property link and current ownership or lease, then narrow the result by
 * the current user's locations and a configurable visibility filter. Area totals are summed in
 * memory from a list cached on RegraAtendimento.atendimento, or in SQL grouped by crop and season.
 */
using System;
using System.Collections.Generic;
using System.Linq; 
using System.Threading.Tasks;
using com.pelnedex.crm.contracts.planoplantio;
using com.pelnedex.crm.arquitetura.cm.geral; 
using com.pelnedex.crm.domain.planoplantio;
using static com.pelnedex.crm.utils.enuns.Attributes;
using com.pelnedex.crm.utils.enuns;
using com.pelnedex.crm.arquitetura.regras.atendimento;
using com.pelnedex.crm.arquitetura.repository.configuracao;

namespace com.pelnedex.crm.arquitetura.repository.planoplantio 
{
    /// <summary>
    /// Repository for planting-plan rows (table TALHAO) that also implements
    /// IPlanoPlantioRepository, so callers can reach it through the interface or through the shared
    /// Instance.
    /// </summary>
    public class PlanoPlantioRepository : Repository<PlanoPlantio>, IPlanoPlantioRepository
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static PlanoPlantioRepository _Instance;

        /// <summary>
        /// Lazily created shared instance. The first read constructs the repository and every later
        /// read returns that same object.
        /// </summary>
        public static PlanoPlantioRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new PlanoPlantioRepository();
                }
                return _Instance;
            }
        }
        /// <summary>
        /// Deletes one input row of a plan, matched on its own key IDINSUMOTALHAO rather than on
        /// the plan id. It returns true unconditionally, so a failure can only reach the caller as
        /// an exception thrown by Delete.
        /// </summary>
        public bool deleteInsumoPlanoPlantio(long idInsumoPlanoPlantio)
        {
            Delete("INSUMOTALHAO", "IDINSUMOTALHAO", idInsumoPlanoPlantio, true);
            return true;
        }

        /// <summary>
        /// Removes a plan together with its input rows and point rows. It throws before touching
        /// anything if findPlanoPlantioTemVinculo reports that records in other tables still refer
        /// to the plan.
        /// </summary>
        public bool deletePlanoPlantio(long idPlanoPlantio)
        {
            // The link check runs before the transaction is opened, so a plan that is still
            // referenced leaves the database exactly as it was.
            if (findPlanoPlantioTemVinculo(idPlanoPlantio))
            {
                throw new Exception("Registro possui vínculos e não pode ser removido.");
            }

            // The three deletes below run between BeginTransaction and Commit, so they are applied
            // together as one unit.
            BeginTransaction();

            // Child rows keyed by IDTALHAO are deleted first and the TALHAO row last, so no
            // INSUMOTALHAO or TALHAOPONTO row is left pointing at a plan that no longer exists.
            Delete("INSUMOTALHAO", "IDTALHAO", idPlanoPlantio, true); 
            Delete("TALHAOPONTO", "IDTALHAO", idPlanoPlantio, true);
            Delete("TALHAO", "IDTALHAO", idPlanoPlantio, true);

            Commit(true);

            return true;
        }

        /// <summary>
        /// Full insert that writes all 32 TALHAO columns, including the seed lot, invoice, lease,
        /// flowering and row-spacing data. It returns the id it generated, and in this method that
        /// id is never null.
        /// </summary>
        public long? insertPlanoPlantio(
                            long idsafra,
                            long idarea,
                            decimal area,
                            long idumarea, 
                            decimal produtividade,
                            long idatendimento,
                            long? idtipoplantio,
                            string observacao,
                            DateTime? dataplantio,
                            DateTime? datacolheita,
                            long? idcultivar,
                            string descricao,    
                            long idumprod,
                            decimal semente,
                            decimal? semeadura,
                            long idUmSemeadura,
                            long idUmSemeaduraArea,
                            decimal? espacamento,
                            long idUMEspacamento,
                            string loteSemente,
                            string subloteSemente,
                            string notaSemente,
                            decimal? quantidadeSemente,
                            DateTime? dataVencSemente,
                            long? idParceiroArrendatario,     
                            decimal? quantidadeProducao,
                            decimal? percentualProducao, 
                            decimal? valorArrendamento, 
                            DateTime? dataFlorada,
                            decimal? espacamentoLinha,
                            long? idUmQtdProd

            )
        {
            // The id is taken from DralaTra for the TALHAO table before anything is written.
            // Because of this, the caller learns the new key from the return value rather than
            // from the database.
            long idPlanoPlantio = DralaTra.getInstance().getNextID("TALHAO");

            // A zero id means no id could be issued. The insert is refused with a message telling
            // the user to run a synchronization.
            if (idPlanoPlantio.Equals(0))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }


            object[] args = null;

             // Values are bound to the ? placeholders strictly by position. Each entry must stay
             // in the same place as its column in the INSERT column list below, and the trailing
             // comments name that column.
             args = new object[] {idPlanoPlantio, //IDTALHAO
                                  idatendimento, //IDATENDIMENTO
                                  observacao,   //OBSERVACAO
                                  area, //AREA
                                  dataplantio, //DATAPREVISTAPLANTIO
                                  datacolheita, //DATAPREVISTACOLHEITA
                                  produtividade, //PRODUTIVIDADEPREVISTA
                                  idumarea, //IDUNIDADEDEMEDIDAAREA
                                  idtipoplantio, //IDTIPODEPLANTIO
                                  idcultivar, //IDVARIEDADE
                                  idarea,   //IDTALHAOFISICO
                                  idsafra, //IDSAFRA
                                  descricao , //NOME
                                  idumprod , //IDUNIDADEDEMEDIDAPRODUTIVIDADE
                                  semente,   //SEMENTE
                                  idUmSemeadura,  //IDUNIDADEDEMEDIDASEMEADURA
                                  idUMEspacamento, //IDUNIDADEDEMEDIDAESPACAMENTO
                                  idUmSemeaduraArea, //IDUNIDADEDEMEDIDASEMEADURAAREA
                                  semeadura,   //SEMEADURA
                                  espacamento, //ESPACAMENTO
                                  loteSemente, //LOTESEMENTE
                                  subloteSemente, //SUBLOTESEMENTE
                                  dataVencSemente, //DATAVENCIMENTOSEMENTE
                                  notaSemente, //NUMERONOTAFISCALSEMENTE 
                                  quantidadeSemente,    //QUANTIDADESEMENTE
                                  idParceiroArrendatario,  //IDPARCEIROARRENDATARIO
                                  quantidadeProducao,   //QUANTIDADEDAPRODUCAO
                                  percentualProducao, //PERCENTUALPRODUCAO
                                  valorArrendamento,  //VALORARRENDAMENTO      
                                  dataFlorada, //DATAPREVISTAFLORADA
                                  espacamentoLinha,  //ESPACAMENTONALINHA  
                                  idUmQtdProd   //IDUNIDADEDEMEDIDAQTDPROD                           
                                };
                 
            // The column list, the 32 placeholders and the 32 entries of args must all change
            // together; adding a column to only one of them shifts every later value into the
            // wrong column.
            Insert(
                 "INSERT INTO TALHAO (IDTALHAO, IDATENDIMENTO, OBSERVACAO, AREA, DATAPREVISTAPLANTIO,   DATAPREVISTACOLHEITA, PRODUTIVIDADEPREVISTA, IDUNIDADEDEMEDIDAAREA,   IDTIPODEPLANTIO, IDVARIEDADE, IDTALHAOFISICO, IDSAFRA, NOME, IDUNIDADEDEMEDIDAPRODUTIVIDADE, SEMENTE, IDUNIDADEDEMEDIDASEMEADURA,   IDUNIDADEDEMEDIDAESPACAMENTO, IDUNIDADEDEMEDIDASEMEADURAAREA, SEMEADURA, ESPACAMENTO, LOTESEMENTE, SUBLOTESEMENTE, DATAVENCIMENTOSEMENTE, NUMERONOTAFISCALSEMENTE,   QUANTIDADESEMENTE, IDPARCEIROARRENDATARIO, QUANTIDADEDAPRODUCAO, PERCENTUALPRODUCAO, VALORARRENDAMENTO, DATAPREVISTAFLORADA, ESPACAMENTONALINHA, IDUNIDADEDEMEDIDAQTDPROD ) "
                + " VALUES ( ?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?,?)",
                args, true, true);
            // Returns the id generated above, so the caller can attach inputs or points to the new
            // plan.
            return idPlanoPlantio;
        }

        /// <summary>
        /// Short insert covering only the 21 core columns. The seed-lot, lease, flowering and
        /// row-spacing columns are left out of the statement, so they get whatever the table
        /// supplies for missing columns.
        /// </summary>
        public long? insertPlanoPlantio(
                            long idsafra,
                            long idarea,
                            decimal area,
                            long idumarea, 
                            decimal produtividade,
                            long idatendimento,
                            long? idtipoplantio,
                            string observacao,
                            DateTime? dataplantio,
                            DateTime? datacolheita,
                            long? idcultivar,
                            string descricao,    
                            long idumprod,
                            decimal semente,
                            decimal? semeadura,
                            long idUmSemeadura,
                            long idUmSemeaduraArea,
                            decimal? espacamento,
                            long idUMEspacamento,
                            long idUmQtdProd

            )
        {
            long idPlanoPlantio = DralaTra.getInstance().getNextID("TALHAO");

            if (idPlanoPlantio.Equals(0))
            {
                throw new Exception("Não foi possível inserir o registro. Realize uma sincronização.");
            }

            object[] args = null;

             // Same positional binding as the full insert. The last entry, idUmQtdProd, fills
             // IDUNIDADEDEMEDIDAQTDPROD, the final column in the list below.
             args = new object[] {idPlanoPlantio, //IDTALHAO
                                  idatendimento, //IDATENDIMENTO
                                  observacao,   //OBSERVACAO
                                  area, //AREA
                                  dataplantio, //DATAPREVISTAPLANTIO
                                  datacolheita, //DATAPREVISTACOLHEITA
                                  produtividade, //PRODUTIVIDADEPREVISTA
                                  idumarea, //IDUNIDADEDEMEDIDAAREA
                                  idtipoplantio, //IDTIPODEPLANTIO
                                  idcultivar, //IDVARIEDADE
                                  idarea,   //IDTALHAOFISICO
                                  idsafra, //IDSAFRA
                                  descricao , //NOME
                                  idumprod , //IDUNIDADEDEMEDIDAPRODUTIVIDADE
                                  semente,   //SEMENTE
                                  idUmSemeadura,  //IDUNIDADEDEMEDIDASEMEADURA
                                  idUMEspacamento, //IDUNIDADEDEMEDIDAESPACAMENTO
                                  idUmSemeaduraArea, //IDUNIDADEDEMEDIDASEMEADURAAREA
                                  semeadura,   //SEMEADURA
                                  espacamento, //ESPACAMENTO
                                  idUmQtdProd
                                };
                 
            // There are 21 columns, 21 placeholders and 21 values, matched one to one by position.
            Insert("INSERT INTO TALHAO (IDTALHAO, IDATENDIMENTO, OBSERVACAO, AREA, DATAPREVISTAPLANTIO,   DATAPREVISTACOLHEITA, PRODUTIVIDADEPREVISTA, IDUNIDADEDEMEDIDAAREA,   IDTIPODEPLANTIO, IDVARIEDADE, IDTALHAOFISICO, IDSAFRA, NOME, IDUNIDADEDEMEDIDAPRODUTIVIDADE, SEMENTE, IDUNIDADEDEMEDIDASEMEADURA,   IDUNIDADEDEMEDIDAESPACAMENTO, IDUNIDADEDEMEDIDASEMEADURAAREA, SEMEADURA, ESPACAMENTO, IDUNIDADEDEMEDIDAQTDPROD ) "
                + " VALUES ( ?,?,?,?,?,?,?,?,?,?,?,?,?, ?,?,?,?,?,?,?,?)",
                args, true, true);
            return idPlanoPlantio;
        }
        
        /// <summary>
        /// Updates the editable fields of an existing plan, matched on IDTALHAO. Area, season,
        /// physical plot, attendance and the unit-of-measure ids are not in the SET list, so they
        /// keep the values written at insert time.
        /// </summary>
        public void updatePlanoPlantio(
                                long idPlanoPlantio,
                                decimal produtividade,
                                long? idtipoplantio,
                                string observacao,
                                DateTime? dataplantio,
                                DateTime? datacolheita,
                                long? idcultivar,
                                string descricao,
                                decimal semente,
                                decimal? semeadura,
                                decimal? espacamento,
                                string loteSemente,
                                string subloteSemente,
                                string notaSemente,
                                decimal? quantidadeSemente,
                                DateTime? dataVencSemente,
                                long? idParceiroArrendatario,
                                decimal? quantidadeProducao,
                                decimal? percentualProducao,
                                decimal? valorArrendamento, 
                                DateTime? dataFlorada, 
                                decimal? espacamentoLinha
                                              )
        { 
            // The order of the values in the array must follow the order of the SET assignments.
            // idPlanoPlantio comes last because it fills the WHERE placeholder.
            Execute(@"UPDATE TALHAO SET OBSERVACAO = ?, DATAPREVISTAPLANTIO = ?, DATAPREVISTACOLHEITA = ?, PRODUTIVIDADEPREVISTA = ?,   IDTIPODEPLANTIO = ?, IDVARIEDADE = ?, NOME = ?, SEMENTE = ?, SEMEADura = ?, ESPACAMENTO = ?,   LOTESEMENTE = ?, SUBLOTESEMENTE = ?, DATAVENCIMENTOSEMENTE = ?, NUMERONOTAFISCALSEMENTE = ?,   QUANTIDADESEMENTE = ?, IDPARCEIROARRENDATARIO = ?,  
                            QUANTIDADEDAPRODUCAO = ?, PERCENTUALPRODUCAO = ?, VALORARRENDAMENTO = ?, DATAPREVISTAFLORADA = ?, ESPACAMENTONALINHA = ?
                            WHERE IDTALHAO = ?",
                                        new object[] {  observacao, 
                                                        dataplantio,
                                                        datacolheita,
                                                        produtividade, 
                                                        idtipoplantio,
                                                        idcultivar, 
                                                        descricao, 
                                                        semente,
                                                        semeadura, 
                                                        espacamento, 
                                                        loteSemente, 
                                                        subloteSemente,
                                                        dataVencSemente,
                                                        notaSemente,
                                                        quantidadeSemente,
                                                        idParceiroArrendatario,
                                                        quantidadeProducao,
                                                        percentualProducao,
                                                        valorArrendamento,
                                                        dataFlorada,
                                                        espacamentoLinha,
                                                        idPlanoPlantio }, true);
        }

        /// <summary>
        /// Shorter update touching only 10 fields. The seed-lot, lease, flowering and row-spacing
        /// columns are left unchanged.
        /// </summary>
        public void updatePlanoPlantio(
                                long idPlanoPlantio,
                                decimal produtividade,
                                long? idtipoplantio,
                                string observacao,
                                DateTime? dataplantio,
                                DateTime? datacolheita,
                                long? idcultivar,
                                string descricao,
                                decimal semente,
                                decimal? semeadura,
                                decimal? espacamento
                                              )
        {
             // Values are listed in the same order as the SET clause below, and the plan id is
             // last so that it binds to WHERE IDTALHAO.
             object[] args = new object[] {    observacao, 
                                               dataplantio,
                                               datacolheita,
                                               produtividade, 
                                               idtipoplantio,
                                               idcultivar, 
                                               descricao, 
                                               semente,
                                               semeadura, 
                                               espacamento, 
                                               idPlanoPlantio }; 

             Execute(@"UPDATE TALHAO SET OBSERVACAO = ?, DATAPREVISTAPLANTIO = ?, DATAPREVISTACOLHEITA = ?, PRODUTIVIDADEPREVISTA = ?,   IDTIPODEPLANTIO = ?, IDVARIEDADE = ?, NOME = ?, SEMENTE = ?, SEMEADura = ?, ESPACAMENTO = ?  WHERE IDTALHAO = ?", args, true);
        }

        /// <summary>
        /// Lists a partner's planting plans, optionally narrowed to one plan or to one property
        /// link. The plan name comes from TALHAO.NOME, or from the physical plot's name when that
        /// is null. Only plans whose link has an ownership without a past sale date, or a lease
        /// without a past end date, are returned, and only for seasons marked active or with ATIVO
        /// null. A plan yields one row for each link in VINCULOIMOBILIARIOTALHAOFISICO that passes
        /// these conditions.
        /// </summary>
        public List<PlanoPlantio> findPlanoPlantio(long idParceiro, long? idPlanoPlantio = null, long? idVinculoImobiliario = null)
        {
            // Fetches the data-visibility condition configured for technical assistance, built
            // from the given user, partner and location columns. The value "DESATIVADO" is tested
            // further down and means that no extra condition is applied.
            string visualizaDados = ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDados("VISUALIZACAODADOS_ASSISTENCIATECNICA", "ATENDIMENTO.IDUSUARIO", "ATENDIMENTO.IDPARCEIRO", "VI.IDLOCAL");

            // The location subquery is read from the "Descricao" attribute of the procedure enum
            // value. It is then pasted into the IN (...) list of the query.
            string strProcCurrentLocais = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.sp_getlocaisasshierarchyenabled).GetValue<string>();

            // The @IDUSUARIO marker is replaced textually with the id of the logged-in user before
            // the subquery is inlined. It is not a bound parameter.
            strProcCurrentLocais=strProcCurrentLocais.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            // The statement has a single ? placeholder so far, for ATENDIMENTO.IDPARCEIRO. Any
            // filter appended below must keep its own placeholders in step with args.
            string strSql = @"SELECT TALHAO.IDTALHAO, 
                             COALESCE(TALHAO.NOME, TALHAOFISICO.NOME) AS TALHAO_DESCRICAO, 
                             TALHAO.AREA, 
                             TALHAO.IDVARIEDADE AS IDVARIEDADE, 
                             TALHAO.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA, 
                             TALHAO.DATAPREVISTACOLHEITA AS DATAPREVISTACOLHEITA, 
                             TALHAO.DATAPREVISTAPLANTIO AS DATAPREVISTAPLANTIO, 
                             TALHAO.IDTIPODEPLANTIO AS IDTIPODEPLANTIO, 
                             TALHAO.IDTALHAOFISICO AS IDTALHAOFISICO, 
                             TALHAO.OBSERVACAO AS OBSERVACAO,
                             TALHAO.SEMENTE AS SEMENTE, 
                             TALHAO.DATAPREVISTAFLORADA AS DATAPREVISTAFLORADA, 
                             TALHAO.ESPACAMENTONALINHA AS ESPACAMENTONALINHA, 
                             TALHAOFISICO.AREA AS TALHAOFISICO_AREA, 
                    	     TALHAO.ESPACAMENTO AS ESPACAMENTO, 
                             TALHAO.SEMEADURA AS SEMEADURA, 
                             TALHAO.QUANTIDADEDAPRODUCAO AS QUANTIDADEDAPRODUCAO,  
                    	     TALHAO.VALORARRENDAMENTO AS VALORARRENDAMENTO, 
                             TALHAO.PERCENTUALPRODUCAO, 
                             TALHAO.IDNIVELTECNOLOGICO AS IDNIVELTECNOLOGICO, 
                    	     TALHAO.POTENCIALDECOMPRA AS POTENCIALDECOMPRA, 
                             TALHAO.SEMENTE AS SEMENTE,   
                             TALHAO.PROGRAMADEUSO AS PROGRAMADEUSO, 
                             TALHAO.LOTESEMENTE AS LOTESEMENTE, 
                             TALHAO.DATAVENCIMENTOSEMENTE AS DATAVENCIMENTOSEMENTE, 
                             TALHAO.NUMERONOTAFISCALSEMENTE AS NUMERONOTAFISCALSEMENTE, 
                             TALHAO.QUANTIDADESEMENTE AS QUANTIDADESEMENTE, 
                             TALHAO.IDPARCEIROARRENDATARIO AS IDPARCEIROARRENDATARIO, 
                             TALHAO.SUBLOTESEMENTE AS SUBLOTESEMENTE, 
                             TALHAO.IDUNIDADEDEMEDIDAAREA,
                             TALHAO.IDUNIDADEDEMEDIDAQTDPROD,
                             TALHAO.IDUNIDADEDEMEDIDAPRODUTIVIDADE,
                             TALHAO.IDUNIDADEDEMEDIDASEMEADURA,
                             TALHAO.IDUNIDADEDEMEDIDAESPACAMENTO,
                             TALHAO.IDUNIDADEDEMEDIDASEMEADURAAREA,
                             UNIPROD.SIGLA AS UNIDADEMEDIDAPRODUCAO_DESC,
                    	     SAFRA.IDSAFRA AS IDSAFRA, 
                    	     SAFRA.DESCRICAO AS DESCRICAO_SAFRA, 
                             PROPRIEDADE.IDPROPRIEDADE AS IDPROPRIEDADE, 
                    	     PROPRIEDADE.DESCRICAO AS DESCRICAO_PROPRIEDADE, 
                             PRODUTO.DESCRICAO AS DESCRICAO, 
                             UNIDADEDEMEDIDA.SIGLA AS SIGLA, 
                             VITF.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO, 
                             ARRENDATARIO.NOME AS NOME 
                        FROM ATENDIMENTO 
                       INNER JOIN TALHAO ON (ATENDIMENTO.IDATENDIMENTO = TALHAO.IDATENDIMENTO) 
                       INNER JOIN SAFRA ON (SAFRA.IDSAFRA = TALHAO.IDSAFRA) 
                       INNER JOIN UNIDADEDEMEDIDA ON (TALHAO.IDUNIDADEDEMEDIDAAREA = UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA) 
                       INNER JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO) 
                       INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO) 
                       INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO) 
                       INNER JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                        LEFT JOIN PARCEIRO ARRENDATARIO ON ARRENDATARIO.IDPARCEIRO = TALHAO.IDPARCEIROARRENDATARIO 
                        LEFT JOIN VARIEDADE ON (TALHAO.IDVARIEDADE = VARIEDADE.IDVARIEDADE) 
                        LEFT JOIN PRODUTO ON (VARIEDADE.IDPRODUTO = PRODUTO.IDPRODUTO) 
                        LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= current_date )) 
                        LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= current_date )) 
                        LEFT JOIN UNIDADEDEMEDIDA UNIPROD ON (TALHAO.IDUNIDADEDEMEDIDAPRODUTIVIDADE = UNIPROD.IDUNIDADEDEMEDIDA)    
                        WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) 
                         AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                         AND ATENDIMENTO.IDPARCEIRO = ? 
                         AND  (VI.IDLOCAL IN (" + strProcCurrentLocais + @") OR VI.IDPROPRIEDADE IS NULL) ";

          

            // With neither optional id given, only the partner id is bound and all of the
            // partner's plans that pass the filters are returned.
            object[] args = new object[] { idParceiro };

            // A plan id takes precedence over a link id. When both are supplied,
            // idVinculoImobiliario is ignored.
            if (idPlanoPlantio != null)
            {
                // The args array is rebuilt rather than extended, so that the second value lines
                // up with the second ? in the query.
                strSql += " AND TALHAO.IDTALHAO = ? ";
                args = new object[] { idParceiro, idPlanoPlantio };
            }
            else if (idVinculoImobiliario != null)
            {
                // Filters to a single property link and binds its value as the second parameter.
                strSql += " AND VI.IDVINCULOIMOBILIARIO = ? ";
                args = new object[] { idParceiro, idVinculoImobiliario.Value };
            } 

            // When visibility is "DESATIVADO" nothing is added to the query. Any other value is
            // appended as a raw SQL condition joined with AND.
            if(visualizaDados == "DESATIVADO")
            {
                strSql += String.Empty;
            }
            else
            {
                strSql += String.Format(" AND {0}", visualizaDados); 
            }

            // The ORDER BY clause is handed to Select as its own argument rather than appended to
            // strSql, after all the filters have been added.
            return Select<PlanoPlantio>(strSql, args, @" ORDER BY SAFRA.DESCRICAO DESC "); 
        }

        /// <summary>
        /// Same query as findPlanoPlantio, including the location-hierarchy condition on
        /// VI.IDLOCAL, run asynchronously.
        /// </summary>
        public async Task<List<PlanoPlantio>> findPlanoPlantioAsync(long idParceiro, long? idPlanoPlantio, long? idVinculoImobiliario)
        {
            // Unlike the synchronous version, both optional ids are required parameters here, so
            // callers must pass null explicitly. The visibility condition is awaited from the
            // async configuration call.
            var visualizaDados = await ConfiguracaoRepository.Instance.GetFiltroSqlVisualizacaDeDadosAsync("VISUALIZACAODADOS_ASSISTENCIATECNICA", "ATENDIMENTO.IDUSUARIO", "ATENDIMENTO.IDPARCEIRO", "VI.IDLOCAL");

            string strProcCurrentLocais = KeyValueAttribute.GetFirst("Descricao", DCEnums.Procedures.sp_getlocaisasshierarchyenabled).GetValue<string>();

            strProcCurrentLocais = strProcCurrentLocais.Replace("@IDUSUARIO", MobileContext.Instance.getIdUsuario().ToString());

            string strSql = @"SELECT TALHAO.IDTALHAO, 
                             COALESCE(TALHAO.NOME, TALHAOFISICO.NOME) AS TALHAO_DESCRICAO, 
                             TALHAO.AREA, 
                             TALHAO.IDVARIEDADE AS IDVARIEDADE, 
                             TALHAO.PRODUTIVIDADEPREVISTA AS PRODUTIVIDADEPREVISTA, 
                             TALHAO.DATAPREVISTACOLHEITA AS DATAPREVISTACOLHEITA, 
                             TALHAO.DATAPREVISTAPLANTIO AS DATAPREVISTAPLANTIO, 
                             TALHAO.IDTIPODEPLANTIO AS IDTIPODEPLANTIO, 
                             TALHAO.IDTALHAOFISICO AS IDTALHAOFISICO, 
                             TALHAO.OBSERVACAO AS OBSERVACAO,
                             TALHAO.SEMENTE AS SEMENTE, 
                             TALHAO.DATAPREVISTAFLORADA AS DATAPREVISTAFLORADA, 
                             TALHAO.ESPACAMENTONALINHA AS ESPACAMENTONALINHA, 
                             TALHAOFISICO.AREA AS TALHAOFISICO_AREA, 
                    	     TALHAO.ESPACAMENTO AS ESPACAMENTO, 
                             TALHAO.SEMEADURA AS SEMEADURA, 
                             TALHAO.QUANTIDADEDAPRODUCAO AS QUANTIDADEDAPRODUCAO,  
                    	     TALHAO.VALORARRENDAMENTO AS VALORARRENDAMENTO, 
                             TALHAO.PERCENTUALPRODUCAO, 
                             TALHAO.IDNIVELTECNOLOGICO AS IDNIVELTECNOLOGICO, 
                    	     TALHAO.POTENCIALDECOMPRA AS POTENCIALDECOMPRA, 
                             TALHAO.SEMENTE AS SEMENTE,   
                             TALHAO.PROGRAMADEUSO AS PROGRAMADEUSO, 
                             TALHAO.LOTESEMENTE AS LOTESEMENTE, 
                             TALHAO.DATAVENCIMENTOSEMENTE AS DATAVENCIMENTOSEMENTE, 
                             TALHAO.NUMERONOTAFISCALSEMENTE AS NUMERONOTAFISCALSEMENTE, 
                             TALHAO.QUANTIDADESEMENTE AS QUANTIDADESEMENTE, 
                             TALHAO.IDPARCEIROARRENDATARIO AS IDPARCEIROARRENDATARIO, 
                             TALHAO.SUBLOTESEMENTE AS SUBLOTESEMENTE, 
                             TALHAO.IDUNIDADEDEMEDIDAAREA,
                             TALHAO.IDUNIDADEDEMEDIDAQTDPROD,
                             TALHAO.IDUNIDADEDEMEDIDAPRODUTIVIDADE,
                             TALHAO.IDUNIDADEDEMEDIDASEMEADURA,
                             TALHAO.IDUNIDADEDEMEDIDAESPACAMENTO,
                             TALHAO.IDUNIDADEDEMEDIDASEMEADURAAREA,
                             UNIPROD.SIGLA AS UNIDADEMEDIDAPRODUCAO_DESC,
                    	     SAFRA.IDSAFRA AS IDSAFRA, 
                    	     SAFRA.DESCRICAO AS DESCRICAO_SAFRA, 
                             PROPRIEDADE.IDPROPRIEDADE AS IDPROPRIEDADE, 
                    	     PROPRIEDADE.DESCRICAO AS DESCRICAO_PROPRIEDADE, 
                             PRODUTO.DESCRICAO AS DESCRICAO, 
                             UNIDADEDEMEDIDA.SIGLA AS SIGLA, 
                             VITF.IDVINCULOIMOBILIARIO AS IDVINCULOIMOBILIARIO, 
                             ARRENDATARIO.NOME AS NOME 
                        FROM ATENDIMENTO 
                       INNER JOIN TALHAO ON (ATENDIMENTO.IDATENDIMENTO = TALHAO.IDATENDIMENTO) 
                       INNER JOIN SAFRA ON (SAFRA.IDSAFRA = TALHAO.IDSAFRA) 
                       INNER JOIN UNIDADEDEMEDIDA ON (TALHAO.IDUNIDADEDEMEDIDAAREA = UNIDADEDEMEDIDA.IDUNIDADEDEMEDIDA) 
                       INNER JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO) 
                       INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO) 
                       INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO) 
                       INNER JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                        LEFT JOIN PARCEIRO ARRENDATARIO ON ARRENDATARIO.IDPARCEIRO = TALHAO.IDPARCEIROARRENDATARIO 
                        LEFT JOIN VARIEDADE ON (TALHAO.IDVARIEDADE = VARIEDADE.IDVARIEDADE) 
                        LEFT JOIN PRODUTO ON (VARIEDADE.IDPRODUTO = PRODUTO.IDPRODUTO) 
                        LEFT JOIN POSSE ON (POSSE.IDPOSSE = VI.IDVINCULOIMOBILIARIO AND (POSSE.DATAVENDA IS NULL OR POSSE.DATAVENDA >= current_date )) 
                        LEFT JOIN ARRENDAMENTO ON (ARRENDAMENTO.IDARRENDAMENTO = VI.IDVINCULOIMOBILIARIO AND (ARRENDAMENTO.DATATERMINO IS NULL OR ARRENDAMENTO.DATATERMINO >= current_date )) 
                        LEFT JOIN UNIDADEDEMEDIDA UNIPROD ON (TALHAO.IDUNIDADEDEMEDIDAPRODUTIVIDADE = UNIPROD.IDUNIDADEDEMEDIDA)    
                        WHERE (POSSE.IDPOSSE IS NOT NULL OR ARRENDAMENTO.IDARRENDAMENTO IS NOT NULL ) 
                         AND (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                         AND ATENDIMENTO.IDPARCEIRO = ? 
                         AND  (VI.IDLOCAL IN (" + strProcCurrentLocais + @") OR VI.IDPROPRIEDADE IS NULL) ";

            // The binding rules are the same as in findPlanoPlantio: the partner id first, then
            // the plan id, or otherwise the link id.
            object[] args = new object[] { idParceiro };

            if (idPlanoPlantio != null)
            {
                strSql += " AND TALHAO.IDTALHAO = ? ";
                args = new object[] { idParceiro, idPlanoPlantio };
            }
            else if (idVinculoImobiliario != null)
            {
                strSql += " AND VI.IDVINCULOIMOBILIARIO = ? ";
                args = new object[] { idParceiro, idVinculoImobiliario.Value };
            }

            if (visualizaDados == "DESATIVADO")
            {
                strSql += String.Empty;
            }
            else
            {
                strSql += String.Format(" AND {0}", visualizaDados);
            }

            // Returns the same rows as findPlanoPlantio, sorted by season description in
            // descending order, but read through SelectAsync.
            return await SelectAsync<PlanoPlantio>(strSql, args, @" ORDER BY SAFRA.DESCRICAO DESC ");
        }


        /// <summary>
        /// Sums the area of non-deleted plans in memory. A value of -1 for idSafra or idTalhao
        /// means no filter on that field. When idPlanoPlantio is given and is not -1, that plan is
        /// left out, so a plan being edited does not count its own area. For example, with plans A
        /// (10, season 5), B (20, season 5) and C (7, season 6), calling with idSafra 5, idTalhao
        /// -1 and idPlanoPlantio = A returns 20.
        /// </summary>
        public decimal findAreaTotalPlanosPlantio(long idParceiro, long idSafra, long idTalhao,long? idPlanoPlantio)
        {
            // The list cached on RegraAtendimento.atendimento is loaded only when it is null. Once
            // it is set it is reused as is, so idParceiro matters only on that first load, and
            // plans written to the database afterwards are not seen unless the cache is replaced.
            if (RegraAtendimento.atendimento.listPlanoPlantio == null)
            {
                RegraAtendimento.atendimento.listPlanoPlantio = findPlanoPlantio(idParceiro,null,null);
            }

            // When nothing matches, Sum over the empty sequence gives 0. Plans marked excluido are
            // skipped, and only their in-memory flag is checked.
            return (from pc in RegraAtendimento.atendimento.listPlanoPlantio
                    where pc.excluido==false 
                    && pc.idSafra == (idSafra != -1 ? idSafra : pc.idSafra)  
                    && (idTalhao == -1 || (pc.idTalhao == idTalhao)) 
                     && (!idPlanoPlantio.HasValue || idPlanoPlantio == -1 || (pc.idPlanoPlantio != idPlanoPlantio))
                    select pc.area).Sum();
        }

        /// <summary>
        /// Reports whether any row in the nine related tables refers to the plan.
        /// deletePlanoPlantio relies on this to block deletion.
        /// </summary>
        public bool findPlanoPlantioTemVinculo(long idPlanoPlantio)
        {

            // Each COUNT counts the non-null matches of one LEFT JOIN. Because the joins multiply
            // rows, the total can be much larger than the number of related records, but it is
            // above zero exactly when at least one table has a matching row. An unknown plan id
            // produces no TALHAO row, so the total is 0.
            string strSql = @" SELECT COALESCE(COUNT(VISTORIA.IDTALHAO),0) + COALESCE(COUNT(OI.IDTALHAO),0) + COALESCE(COUNT(CA.IDTALHAO),0) + 
			COALESCE(COUNT(COLAM.IDTALHAO),0) + COALESCE(COUNT(REC.IDTALHAO),0) + 
			COALESCE(COUNT(IA.IDTALHAO),0) + COALESCE(COUNT(VG.IDTALHAO),0) + COALESCE(COUNT(PC.IDTALHAO),0) +   COALESCE(COUNT(PULV.IDTALHAO),0)  FROM TALHAO    LEFT JOIN VISTORIA					ON (TALHAO.IDTALHAO = VISTORIA.IDTALHAO)    LEFT JOIN OCORRENCIAIDENTIFICADA OI ON (OI.IDTALHAO = TALHAO.IDTALHAO)		    LEFT JOIN CONDICAOATMOSFERICA CA	ON (CA.IDTALHAO = TALHAO.IDTALHAO)		    LEFT JOIN COLETAAMOSTRA COLAM		ON (COLAM.IDTALHAO = TALHAO.IDTALHAO)	    LEFT JOIN RECOMENDACAO REC			ON (REC.IDTALHAO = TALHAO.IDTALHAO)		    LEFT JOIN INSUMOAPLICADO IA			ON (IA.IDTALHAO = TALHAO.IDTALHAO)		    LEFT JOIN VERIFICACAOGERMINACAO VG	ON (VG.IDTALHAO = TALHAO.IDTALHAO)		 	LEFT JOIN PLANTIOCOLHEITA PC        ON (PC.IDTALHAO = TALHAO.IDTALHAO)       	LEFT JOIN PULVERIZACAO PULV         ON (PULV.IDTALHAO = TALHAO.IDTALHAO)        WHERE	TALHAO.IDTALHAO = ? ";
            object[] args = new object[]{idPlanoPlantio};
            // Only whether the total is positive is used; the actual count is not.
            return ExecuteScalar<int>(strSql, args) > 0;
        }

        /// <summary>
        /// Lists plans of one season for a property link. Passing -1 as idVinculoImobiliario lists
        /// the plans of every link, because the predicate "-1 = ?" then holds for every row.
        /// DISTINCT removes duplicates that the joins can produce.
        /// </summary>
        public List<PlanoPlantio> findPlanosDePlantio(long idSafra, long idVinculoImobiliario)
        {
            // idVinculoImobiliario is bound twice, once for the equality test and once for the -1
            // check, so the args array has three entries for the three placeholders.
            return Select<PlanoPlantio>(@"SELECT DISTINCT TALHAO.IDTALHAO AS IDTALHAO,
                                          TALHAO.AREA AS AREA,
                                          TALHAO.NOME AS TALHAO_DESCRICAO,
                                          TALHAO.IDSAFRA AS IDSAFRA,
                                          VARIEDADE.IDVARIEDADE AS IDVARIEDADE, 
                                          PROPRIEDADE.IDPROPRIEDADE AS IDPROPRIEDADE,
                                          TALHAO.IDATENDIMENTO AS IDATENDIMENTO,
                                          PRODUTO.DESCRICAO, 
                                          TALHAO.DATAPREVISTAPLANTIO AS DATAPREVISTAPLANTIO,
                                          TALHAO.DATAPREVISTACOLHEITA AS DATAPREVISTACOLHEITA, 
                                          VI.IDVINCULOIMOBILIARIO AS VI_IDVINCULOIMOBILIARIO,
                                          TALHAO.NOME AS TO_STRING_TALHAO
                         FROM ATENDIMENTO AT 
                           INNER JOIN TALHAO ON (AT.IDATENDIMENTO = TALHAO.IDATENDIMENTO) 
                           INNER JOIN TALHAOFISICO ON (TALHAOFISICO.IDTALHAOFISICO = TALHAO.IDTALHAOFISICO) 
                           INNER JOIN VINCULOIMOBILIARIOTALHAOFISICO VITF ON (VITF.IDTALHAOFISICO = TALHAOFISICO.IDTALHAOFISICO) 
                           INNER JOIN VINCULOIMOBILIARIO VI ON (VI.IDVINCULOIMOBILIARIO = VITF.IDVINCULOIMOBILIARIO) 
                           INNER JOIN PROPRIEDADE ON (PROPRIEDADE.IDPROPRIEDADE = VI.IDPROPRIEDADE) 
                           INNER JOIN SAFRA ON (SAFRA.IDSAFRA = TALHAO.IDSAFRA) 
                           LEFT JOIN VARIEDADE ON (VARIEDADE.IDVARIEDADE = TALHAO.IDVARIEDADE) 
                           LEFT JOIN PRODUTO ON (PRODUTO.IDPRODUTO = VARIEDADE.IDPRODUTO) 
                          WHERE (SAFRA.ATIVO = 1 OR SAFRA.ATIVO IS NULL) 
                           AND TALHAO.IDSAFRA = ? AND (VI.IDVINCULOIMOBILIARIO = ? OR -1 = ?)",
                                       new object[] { idSafra, idVinculoImobiliario, idVinculoImobiliario}, @" ORDER BY TALHAO.NOME ");
        }
        /// <summary>
        /// True when at least one identified-occurrence row refers to the given plan id.
        /// </summary>
        public bool findIsPlanoPlantioOcorrencia(long idTalhao)
        {
           // The rows are fetched only so that they can be counted. Any non-empty result means the
           // plan has occurrences.
           return Select<com.pelnedex.crm.domain.consulta.Item>("SELECT IDTALHAO FROM OCORRENCIAIDENTIFICADA WHERE IDTALHAO = ? ", idTalhao).Count()>0;
        }
            /// <summary>
            /// Shared by both area-by-crop methods. It sums the partner's plan areas per crop and
            /// season description, counting a null area as 0. The season list arrives as a single
            /// JSON array parameter that json_each expands into rows, so "[12,15]" matches seasons
            /// 12 and 15, and "[]" matches none.
            /// </summary>
            private const string SQL_AREA_CULTURA = @"SELECT CULTURA.DESCRICAO AS CULTURA_DESCRICAO,
                                                         SAFRA.DESCRICAO AS SAFRA_DESCRICAO,
                                                         SUM(COALESCE(TALHAO.AREA, 0)) AS AREA
                                                    FROM ATENDIMENTO
                                                   INNER JOIN TALHAO ON TALHAO.IDATENDIMENTO = ATENDIMENTO.IDATENDIMENTO
                                                   INNER JOIN SAFRA ON SAFRA.IDSAFRA = TALHAO.IDSAFRA
                                                   INNER JOIN CULTURA ON CULTURA.IDCULTURA = SAFRA.IDCULTURA
                                                   WHERE ATENDIMENTO.IDPARCEIRO = ?
                                                     AND SAFRA.IDSAFRA IN (SELECT value FROM json_each(?))
                                                   GROUP BY CULTURA.DESCRICAO, SAFRA.DESCRICAO
                                                   ORDER BY CULTURA.DESCRICAO, SAFRA.DESCRICAO";

        /// <summary>
        /// Row shape with a single field, used to read season ids back from the SELECTs below.
        /// </summary>
        public class IdSafra
        {
            /// <summary>
            /// Maps the IDSAFRA result column to this property through the sqlite-net Column
            /// attribute.
            /// </summary>
            [SQLite.Column("IDSAFRA")]
            public long idSafra { get; set; }
        }

        /// <summary>
        /// Planted area of the partner by crop and season for the given seasons. With no seasons
        /// given, the seasons running today are used and handed back in listSafra.
        /// </summary>
        public List<AreaPlanoPlantio> findAreaCulturaPlanosPlantioAtual(long idParceiro, ref List<string> listSafra)
        {
            // Because listSafra is passed by ref, a null or empty list is replaced in the caller's
            // variable with the ids of the seasons running today. The caller can then reuse those
            // ids, for example for findAreaCulturaPlanosPlantioAnterior.
            if (listSafra == null || listSafra.Count == 0)
            {
                // BETWEEN includes both ends, so a season that starts or ends today counts as
                // current. A null result becomes an empty list. When no season is running, the
                // aggregate below is given "[]" and returns no rows.
                listSafra = (Select<IdSafra>("SELECT IDSAFRA FROM SAFRA WHERE CURRENT_DATE BETWEEN DATE(DATAINICIO) AND DATE(DATAFIM)", new object[] { }) ?? new List<IdSafra>())
                    .Select(s => s.idSafra.ToString()).ToList();
            }
            // The string ids are parsed back to long before being serialized as a JSON number
            // array. An entry that is not numeric makes long.Parse throw a FormatException.
            return Select<AreaPlanoPlantio>(SQL_AREA_CULTURA, new object[] { idParceiro, Newtonsoft.Json.JsonConvert.SerializeObject(listSafra.Select(long.Parse).ToList()) });
        }

        /// <summary>
        /// The same areas for the season that comes right before each given one (the season of
        /// the same crop with the latest start before it).
        /// </summary>
        public List<AreaPlanoPlantio> findAreaCulturaPlanosPlantioAnterior(long idParceiro, List<string> listSafra)
        {
            // For each given season, this finds the seasons of the same crop whose start equals
            // the latest start earlier than that season's own start. With starts S1 < S2 < S3,
            // passing S3's id returns S2. A season with no earlier season of its crop contributes
            // nothing, and seasons that share that latest start are all returned. A null listSafra
            // is sent as "[]" and yields an empty list.
            var anteriores = Select<IdSafra>(@"SELECT ANT.IDSAFRA
                                                 FROM SAFRA S
                                                INNER JOIN SAFRA ANT ON ANT.IDCULTURA = S.IDCULTURA
                                                WHERE S.IDSAFRA IN (SELECT value FROM json_each(?))
                                                  AND ANT.DATAINICIO = (SELECT MAX(S2.DATAINICIO) FROM SAFRA S2
                                                                         WHERE S2.IDCULTURA = S.IDCULTURA AND S2.DATAINICIO < S.DATAINICIO)",
                                             new object[] { Newtonsoft.Json.JsonConvert.SerializeObject((listSafra ?? new List<string>()).Select(long.Parse).ToList()) }) ?? new List<IdSafra>();
            // Duplicate ids are removed before serializing, since two given seasons can share the
            // same predecessor. The area aggregate is then run for those previous seasons.
            return Select<AreaPlanoPlantio>(SQL_AREA_CULTURA, new object[] { idParceiro, Newtonsoft.Json.JsonConvert.SerializeObject(anteriores.Select(a => a.idSafra).Distinct().ToList()) });
        }
    }
}
