using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.contracts.recomendacao;
using com.pelnedex.crm.domain.produto;
using com.pelnedex.crm.domain.recomendacao;

namespace com.pelnedex.crm.arquitetura.repository.recomendacao
{
    /// <summary>
    /// Technical recommendations (RECOMENDACAO) given in visits: a product for a season, property
    /// link, plot and cultivar, optionally against an identified occurrence. The partner is the
    /// visit's partner; the product class comes from PRODUTOCLASSE.
    /// </summary>
    public class RecomendacaoRepository : Repository, IRecomendacaoRepository
    {
        private static RecomendacaoRepository _Instance;
        public static RecomendacaoRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RecomendacaoRepository();
                }
                return _Instance;
            }
        }

        private const string SQL_RECOMENDACAO = @"SELECT R.IDRECOMENDACAO, R.IDATENDIMENTO, A.IDPARCEIRO, R.IDPROPRIEDADE, R.IDVINCULOIMOBILIARIO, R.IDTALHAO,
                                                         R.IDTALHAOFISICO, R.IDSAFRA, R.IDVARIEDADE, R.IDPRODUTO, PC.IDCLASSEDEPRODUTO AS IDCLASSEPRODUTO,
                                                         R.IDOCORRENCIAIDENTIFICADA, R.DATARECOMENDACAO, R.QUANTIDADE, R.AREA,
                                                         R.IDUNIDADEDEMEDIDA AS IDUNIDADEMEDIDA, R.IDUNIDADEDEMEDIDAAREA AS IDUNIDADEMEDIDAAREA, R.IDUNIDADEMEDIDAQTDEST,
                                                         R.CAPACIDADETANQUE, R.VAZAOTANQUE, R.MODOAPLICACAO, R.OBSERVACAO, R.IDFLUXODEATIVIDADEACOMPANHAMENTO,
                                                         PAR.NOME AS PARCEIRO_DESCRICAO, PROP.DESCRICAO AS PROPRIEDADE_DESCRICAO,
                                                         COALESCE(TF.NOME, R.TALHAOFISICO_DESCRICAO) AS TALHAOFISICO_DESCRICAO,
                                                         S.DESCRICAO AS SAFRA_DESCRICAO, COALESCE(PV.DESCRICAO, R.VARIEDADE_DESCRICAO) AS VARIEDADE_DESCRICAO,
                                                         P.DESCRICAO AS PRODUTO_DESCRICAO, CP.DESCRICAO AS CLASSEPRODUTO_DESCRICAO,
                                                         COALESCE(UM.SIGLA, R.UNIDADEMEDIDA_DESCRICAO) AS UNIDADEMEDIDA_DESCRICAO,
                                                         COALESCE(UMA.SIGLA, R.UNIDADEMEDIDAAREA_DESCRICAO) AS UNIDADEMEDIDAAREA_DESCRICAO,
                                                         COALESCE(UMQ.SIGLA, R.UNIDADEMEDIDA_DESCRICAOQTDEST) AS UNIDADEMEDIDA_DESCRICAOQTDEST
                                                    FROM RECOMENDACAO R
                                                    LEFT JOIN ATENDIMENTO A ON A.IDATENDIMENTO = R.IDATENDIMENTO
                                                    LEFT JOIN PARCEIRO PAR ON PAR.IDPARCEIRO = A.IDPARCEIRO
                                                    LEFT JOIN PROPRIEDADE PROP ON PROP.IDPROPRIEDADE = R.IDPROPRIEDADE
                                                    LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = R.IDTALHAOFISICO
                                                    LEFT JOIN SAFRA S ON S.IDSAFRA = R.IDSAFRA
                                                    LEFT JOIN VARIEDADE V ON V.IDVARIEDADE = R.IDVARIEDADE
                                                    LEFT JOIN PRODUTO PV ON PV.IDPRODUTO = V.IDPRODUTO
                                                    LEFT JOIN PRODUTO P ON P.IDPRODUTO = R.IDPRODUTO
                                                    LEFT JOIN (SELECT IDPRODUTO, MIN(IDCLASSEDEPRODUTO) AS IDCLASSEDEPRODUTO FROM PRODUTOCLASSE GROUP BY IDPRODUTO) PC ON PC.IDPRODUTO = R.IDPRODUTO
                                                    LEFT JOIN CLASSEDEPRODUTO CP ON CP.IDCLASSEDEPRODUTO = PC.IDCLASSEDEPRODUTO
                                                    LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = R.IDUNIDADEDEMEDIDA
                                                    LEFT JOIN UNIDADEDEMEDIDA UMA ON UMA.IDUNIDADEDEMEDIDA = R.IDUNIDADEDEMEDIDAAREA
                                                    LEFT JOIN UNIDADEDEMEDIDA UMQ ON UMQ.IDUNIDADEDEMEDIDA = R.IDUNIDADEMEDIDAQTDEST ";

        private const string ORDEM = " ORDER BY R.DATARECOMENDACAO DESC, R.IDRECOMENDACAO DESC";

        /// <summary>
        /// Inserts the recommendation when novo is true (or, with novo null, when it has no id yet)
        /// and updates it otherwise.
        /// </summary>
        public bool Salvar(Recomendacao recomendacao, bool? novo = null)
        {
            bool inserir = novo ?? recomendacao.idRecomendacao <= 0;
            object[] valores =
            {
                recomendacao.idAtendimento, recomendacao.idPropriedade, recomendacao.idVinculoImobiliario, recomendacao.idTalhao,
                recomendacao.idTalhaoFisico, recomendacao.idSafra, recomendacao.idVariedade, recomendacao.idProduto,
                recomendacao.idOcorrenciaIdentificada, recomendacao.dataRecomendacao, recomendacao.quantidade, recomendacao.idUnidadeMedida,
                recomendacao.idUnidadeMedidaArea, recomendacao.idUnidadeMedidaQtDest, recomendacao.capacidadeTanque, recomendacao.vazaoTanque,
                recomendacao.modoAplicacao, recomendacao.observacao, recomendacao.IDFluxoDeAtividadeAcompanhamento, recomendacao.area
            };
            const string colunas = "IDATENDIMENTO, IDPROPRIEDADE, IDVINCULOIMOBILIARIO, IDTALHAO, IDTALHAOFISICO, IDSAFRA, IDVARIEDADE, IDPRODUTO, " +
                                   "IDOCORRENCIAIDENTIFICADA, DATARECOMENDACAO, QUANTIDADE, IDUNIDADEDEMEDIDA, IDUNIDADEDEMEDIDAAREA, IDUNIDADEMEDIDAQTDEST, " +
                                   "CAPACIDADETANQUE, VAZAOTANQUE, MODOAPLICACAO, OBSERVACAO, IDFLUXODEATIVIDADEACOMPANHAMENTO, AREA";

            if (inserir)
            {
                if (recomendacao.idRecomendacao <= 0)
                {
                    recomendacao.idRecomendacao = DralaTra.getInstance().getNextID("RECOMENDACAO");
                }
                return Insert("INSERT INTO RECOMENDACAO (IDRECOMENDACAO, " + colunas + ") VALUES (?, " + string.Join(", ", valores.Select(v => "?")) + ")",
                              new object[] { recomendacao.idRecomendacao }.Concat(valores).ToArray()) == 1;
            }

            return Execute("UPDATE RECOMENDACAO SET " + string.Join(", ", colunas.Split(',').Select(c => c.Trim() + " = ?")) + " WHERE IDRECOMENDACAO = ?",
                           valores.Concat(new object[] { recomendacao.idRecomendacao }).ToArray()) == 1;
        }

        public bool Excluir(long idRecomendacao)
        {
            return Delete("RECOMENDACAO", idRecomendacao) == 1;
        }

        /// <summary>
        /// The partner's recommendations, narrowed by each key given.
        /// </summary>
        public List<Recomendacao> findRecomendacoes(long idParceiro, long? idSafra = null, long? idVinculoImobiliario = null, long? idPlanoCultivo = null, long? idOcorrenciaIdentificada = null)
        {
            var parametros = new List<object> { idParceiro };
            string sql = SQL_RECOMENDACAO + " WHERE A.IDPARCEIRO = ? ";
            sql += Filtro(parametros, "R.IDSAFRA", idSafra);
            sql += Filtro(parametros, "R.IDVINCULOIMOBILIARIO", idVinculoImobiliario);
            sql += Filtro(parametros, "R.IDTALHAO", idPlanoCultivo);
            sql += Filtro(parametros, "R.IDOCORRENCIAIDENTIFICADA", idOcorrenciaIdentificada);
            return Select<Recomendacao>(sql + ORDEM, parametros.ToArray()) ?? new List<Recomendacao>();
        }

        private static string Filtro(List<object> parametros, string coluna, long? valor)
        {
            if (valor == null)
                return "";
            parametros.Add(valor.Value);
            return " AND " + coluna + " = ? ";
        }

        public List<Recomendacao> findRecomendacoes_ConsultaRecomendacoesAtendimento(long idAtendimento)
        {
            return Select<Recomendacao>(SQL_RECOMENDACAO + " WHERE R.IDATENDIMENTO = ?" + ORDEM, new object[] { idAtendimento }) ?? new List<Recomendacao>();
        }

        /// <summary>
        /// The visit's recommendations for the same season, link, plot, occurrence, physical plot
        /// and cultivar; a null key is not compared.
        /// </summary>
        public List<Recomendacao> findRecomendacoes_ConsultaRecomendacoesAtendimentoAgrupado(long idAtendimento, long? idSafra, long? idVinculoImobiliario, long? idTalhao, long? idOcorrenciaIdentificada, long? idTalhaoFisico = null, long? idVariedade = null)
        {
            var parametros = new List<object> { idAtendimento };
            string sql = SQL_RECOMENDACAO + " WHERE R.IDATENDIMENTO = ? ";
            sql += Filtro(parametros, "R.IDSAFRA", idSafra);
            sql += Filtro(parametros, "R.IDVINCULOIMOBILIARIO", idVinculoImobiliario);
            sql += Filtro(parametros, "R.IDTALHAO", idTalhao);
            sql += Filtro(parametros, "R.IDOCORRENCIAIDENTIFICADA", idOcorrenciaIdentificada);
            sql += Filtro(parametros, "R.IDTALHAOFISICO", idTalhaoFisico);
            sql += Filtro(parametros, "R.IDVARIEDADE", idVariedade);
            return Select<Recomendacao>(sql + ORDEM, parametros.ToArray()) ?? new List<Recomendacao>();
        }

        public Recomendacao findRecomendacao(long idRecomedacao)
        {
            return Select<Recomendacao>(SQL_RECOMENDACAO + " WHERE R.IDRECOMENDACAO = ?", new object[] { idRecomedacao })?.FirstOrDefault();
        }

        public bool RecomendacaoTemVinculoComOcorrencia(long idOcorrenciaIdentificada)
        {
            return ExecuteScalar<int>("SELECT COUNT(*) FROM RECOMENDACAO WHERE IDOCORRENCIAIDENTIFICADA = ?", new object[] { idOcorrenciaIdentificada }) > 0;
        }

        /// <summary>
        /// The active products placed directly in the class.
        /// </summary>
        private const string SQL_PRODUTOS = @"SELECT P.IDPRODUTO, P.CODIGO, P.DESCRICAO
                                                FROM PRODUTO P
                                               INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                               WHERE PC.IDCLASSEDEPRODUTO = ? AND COALESCE(P.ATIVO, 1) = 1
                                               ORDER BY P.DESCRICAO";

        /// <summary>
        /// The active products of the class and of every class under it.
        /// </summary>
        private const string SQL_PRODUTOS_ARVORE = @"WITH RECURSIVE CLASSES(IDCLASSEDEPRODUTO, NIVEL) AS (
                                                         SELECT ?, 1
                                                         UNION ALL
                                                         SELECT C.IDCLASSEDEPRODUTO, CL.NIVEL + 1 FROM CLASSEDEPRODUTO C
                                                          INNER JOIN CLASSES CL ON CL.IDCLASSEDEPRODUTO = C.IDCLASSEDEPRODUTOSUPERIOR
                                                          WHERE CL.NIVEL < 20)
                                                     SELECT DISTINCT P.IDPRODUTO, P.CODIGO, P.DESCRICAO
                                                       FROM PRODUTO P
                                                      INNER JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                                      WHERE PC.IDCLASSEDEPRODUTO IN (SELECT IDCLASSEDEPRODUTO FROM CLASSES)
                                                        AND COALESCE(P.ATIVO, 1) = 1
                                                      ORDER BY P.DESCRICAO";

        public List<Produto> findProdutos(long idClasseProduto)
        {
            return Select<Produto>(SQL_PRODUTOS, new object[] { idClasseProduto }) ?? new List<Produto>();
        }

        public List<Produto> findProdutos2(long idClasseProduto)
        {
            return Select<Produto>(SQL_PRODUTOS_ARVORE, new object[] { idClasseProduto }) ?? new List<Produto>();
        }

        public async Task<List<Produto>> findProdutosSync(long idClasseProduto)
        {
            return await SelectAsync<Produto>(SQL_PRODUTOS, new object[] { idClasseProduto }) ?? new List<Produto>();
        }

        public async Task<List<Produto>> findProdutosSync2(long idClasseProduto)
        {
            return await SelectAsync<Produto>(SQL_PRODUTOS_ARVORE, new object[] { idClasseProduto }) ?? new List<Produto>();
        }

        /// <summary>
        /// Every active product, by description, with what the recommendation's product screen
        /// reads: its class (one row a class it is in; the screen filters by the class picked) and
        /// its unit with the unit's symbol (the dose's label and the recommendation's unit).
        /// </summary>
        public async Task<List<Produto>> findProdutosSync2()
        {
            return await SelectAsync<Produto>(@"SELECT DISTINCT P.IDPRODUTO, P.CODIGO, P.DESCRICAO, PC.IDCLASSEDEPRODUTO,
                                                       P.IDUNIDADEDEMEDIDA AS IDUNIDADEDEMEDIDAPADRAO, UM.SIGLA
                                                  FROM PRODUTO P
                                                  LEFT JOIN PRODUTOCLASSE PC ON PC.IDPRODUTO = P.IDPRODUTO
                                                  LEFT JOIN UNIDADEDEMEDIDA UM ON UM.IDUNIDADEDEMEDIDA = P.IDUNIDADEDEMEDIDA
                                                 WHERE COALESCE(P.ATIVO, ?) = ?
                                                 ORDER BY P.DESCRICAO", new object[] { 1, 1 }) ?? new List<Produto>();
        }

        public Produto findProduto(long idProduto)
        {
            return Select<Produto>("SELECT IDPRODUTO, CODIGO, DESCRICAO FROM PRODUTO WHERE IDPRODUTO = ?", new object[] { idProduto })?.FirstOrDefault();
        }
    }
}
