/*
 * Read-only queries for the opportunity repository that back its filters and alerts: lookups of an
 * origin type and the reseller configurator row, a list of machinery products found on
 * opportunities that can be narrowed a second time by product class, a same-day check on a note,
 * and a scan for a buy-again reminder. The grouped product filter first calls the ungrouped one,
 * then reads the class level from configuration and asks ClasseProdutoRepository once for each
 * product. Every method builds SQL and passes it to the inherited Select, taking the first row
 * where a single record is wanted.
 */
using CRM_Mobile.Domain.com.pelnedex.cm.domain.oportunidade;
using com.pelnedex.crm.arquitetura.repository.configuracao;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.arquitetura.repository.oportunidade;
using com.pelnedex.crm.arquitetura.repository.produto;
using com.pelnedex.crm.contracts.oportunidade;
using com.pelnedex.crm.domain.agenda;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.servicoatendimento;
using com.pelnedex.crm.domain.tipoorigemclienteoportunidade;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using com.pelnedex.crm.domain.configuracao;
using com.pelnedex.crm.domain.oportunidade;
using com.pelnedex.crm.arquitetura.repository.classeproduto;

namespace com.pelnedex.crm.arquitetura.repository.oportunidade
{
    public partial class OportunidadeRepository : Repository<Oportunidade>, IOportunidadeRepository
    {
        public TipoOrigemClienteOportunidade GetTipoOrigemOportunidade(long ID)
        {
            string sql = $@"SELECT *
                                                             FROM TIPOORIGEMCLIENTEOPORTUNIDADE 
                                                            WHERE IDTIPOORIGEMCLIENTEOPORTUNIDADE = ?";
            // ID is passed with the SQL to fill the ? placeholder, and FirstOrDefault gives null
            // when no row matches.
            return Select<TipoOrigemClienteOportunidade>(sql, ID).FirstOrDefault();
        }

        public List<Produto> GetProdutosOportunidadeFiltro(long IDFunil, long IDSituacao)
        {
            string campo = "P.DESCRICAO";
            // When the setting is on, code and description are joined with ' - ' and aliased back
            // to DESCRICAO, so Produto still maps the column to the same field; code 10 with
            // description X becomes '10 - X'.
            if (ConfiguracaoRepository.Instance.GetConfiguracaoBool(DCConfiguracao.GESTAOOPORTUNIDADE_EXIBIRCODIGOPRODUTO))
            {
                campo = "P.CODIGO || ' - ' || P.DESCRICAO AS DESCRICAO";
            }

            // DISTINCT keeps one row per product even when it appears on many opportunities, and
            // an IDFunil of -1 makes the funnel condition true for every funnel.
            string sql = $@"SELECT DISTINCT P.IDPRODUTO,
                                            {campo},
                                            P.CODIGO
                              FROM PRODUTO P
                             INNER JOIN OPORTUNIDADE_PRODUTO OP ON P.IDPRODUTO = OP.IDPRODUTO
                             INNER JOIN OPORTUNIDADE O ON O.IDOPORTUNIDADE = OP.IDOPORTUNIDADE
                             INNER JOIN OPORTUNIDADE_FUNIL_ETAPA OF ON OF.IDOPORTUNIDADE_FUNIL_ETAPA = O.IDOPORTUNIDADE_FUNIL_ETAPA
                             WHERE P.MAQUINARIO = 1
                               AND O.SITUACAO = {IDSituacao}
                               AND (OF.IDOPORTUNIDADE_FUNIL = {IDFunil} OR {IDFunil} = -1)";
            return Select<Produto>(sql);
        }

        public List<Produto> GetProdutosOportunidadeFiltro(long IDFunil, long IDSituacao, string idsGrupo)
        {
            List<Produto> produtos = GetProdutosOportunidadeFiltro(IDFunil, IDSituacao);

            // A null or empty group list means no class filtering, so the unfiltered list is
            // returned.
            if (string.IsNullOrEmpty(idsGrupo))
            {
                return produtos;
            }

            // Each id is compared as an exact string against the class id's ToString, so '5,7'
            // keeps products whose class at the configured level is 5 or 7.
            string[] arrIdsGrupoProduto = idsGrupo.Split(',');

            List<Produto> listaFiltrada = new List<Produto>();

            var configuracao = ConfiguracaoRepository.Instance.GetConfiguracao(DCConfiguracao.NIVEL_MAQUINA_GRUPO);
            int nivel = 0;
            // A missing setting or a non-numeric value leaves nivel at 0, and 0 is then passed on
            // as the level.
            int.TryParse(configuracao?.valor, out nivel);

            foreach (Produto produto in produtos)
            {
                var classeProdutoAdicao = ClasseProdutoRepository.Instance.GetClassePorNivel_Produto(produto.idProduto, nivel);
                // Products that have no class at that level are dropped.
                if (classeProdutoAdicao != null)
                {
                    if (arrIdsGrupoProduto.Contains(classeProdutoAdicao.idClasseProduto.ToString()))
                    {
                        listaFiltrada.Add(produto);
                    }
                }
            }

            return listaFiltrada;
        }

        #region ValidarNotasExclusaoEdicao
        public List<Oportunidade_Nota> ValidarNotasExclusaoEdicao(long IdUsuario,
                                                                  long IdOportunidade,
                                                                  long IdOportunidadeNota)
        {
            // The query returns the note only if this user wrote it today on this opportunity. An
            // empty list therefore means that the date, user, opportunity or note id did not
            // match.
            string sql = $@" SELECT IDOPORTUNIDADE_NOTA,
                                                       DATE(DATAHORA) AS DATAHORA,
                                                       IDUSUARIO,
                                                       IDOPORTUNIDADE
                                                  FROM OPORTUNIDADE_NOTA 
                                                 WHERE CURRENT_DATE = DATE(DATAHORA) 
                                                   AND IDUSUARIO = {IdUsuario}
                                                   AND IDOPORTUNIDADE = {IdOportunidade}
                                                   AND IDOPORTUNIDADE_NOTA = {IdOportunidadeNota}";
            return Select<Oportunidade_Nota>(sql);
        }
        #endregion

        #region MostrarAlertaPretendeComprarNoFuturo
        public bool MostrarAlertaPretendeComprarNoFuturo()
        {
            bool mostraAlerta = false;
            // The query selects rows with SITUACAO = 2 whose reason record has both
            // PRETENDECOMPRARNOFUTURO and PROGRAMARALERTA set, along with the month delay
            // TEMPOMES.
            foreach (var oportunidade in Select<OportunidadeMostraMensagemCompra>(@"
            SELECT O.IDOPORTUNIDADE,O.DATAOPORTUNIDADEPERDIDA,OPM.TEMPOMES FROM OPORTUNIDADE O
				INNER JOIN OPORTUNIDADEMOTIVONAOFECHAMENTO  OPM ON OPM.IDOPORTUNIDADE = O.IDOPORTUNIDADE
				WHERE O.SITUACAO = 2 
				AND OPM.PRETENDECOMPRARNOFUTURO = 1 
				AND OPM.PROGRAMARALERTA = 1"))
            {
                if (oportunidade.DataOportunidadePerdida.HasValue)
                {
                    // A loss on 15 January with TempoMes 3 gives 15 April, so the alert shows at
                    // any time during April of that year. Rows without a loss date are skipped.
                    DateTime perdaMaisSequencia = oportunidade.DataOportunidadePerdida.Value.AddMonths(oportunidade.TempoMes);

                    //Verifica se a data da perda somada ao tempo em meses cai no mês atual
                    var dataHoraAtual = DateTime.Now;
                    if (perdaMaisSequencia.Year == dataHoraAtual.Year && perdaMaisSequencia.Month == dataHoraAtual.Month)
                    {
                        mostraAlerta = true;
                        // One match is enough, so the loop stops at the first one.
                        break;
                    }
                }
            }

            return mostraAlerta;
        }
        #endregion

        public ConfiguradorOportunidadeRevenda GetConfiguradorOportunidadeRevenda()
        {
            // Only the first row of the configurator table is used, and the result is null when
            // the table is empty.
            return Select<ConfiguradorOportunidadeRevenda>("SELECT * FROM CONFIGURADORGESTAOOPORTUNIDADESREVENDA C").FirstOrDefault();
        }
    }
}
