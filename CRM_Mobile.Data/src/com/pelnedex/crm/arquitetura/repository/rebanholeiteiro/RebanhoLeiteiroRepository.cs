using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using com.pelnedex.crm.arquitetura.cm.geral;
using com.pelnedex.crm.domain.rebanholeiteiro;

namespace com.pelnedex.crm.arquitetura.repository.rebanholeiteiro
{
    /// <summary>
    /// The herd groups (REBANHOLEITEIRO: breed, category and number of animals) of a dairy herd
    /// inspection, their lactating rows (REBANHOLACTANTES) and the milk figures taken from them.
    /// </summary>
    public class RebanhoLeiteiroRepository : Repository
    {
        private static RebanhoLeiteiroRepository _Instance;
        public static RebanhoLeiteiroRepository Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new RebanhoLeiteiroRepository();
                }
                return _Instance;
            }
        }

        private const string SQL_REBANHO = @"SELECT R.IDREBANHOLEITEIRO, R.IDVISTORIAREBANHOLEITEIRO, R.IDTALHAOFISICO, TF.NOME AS DESCRICAO_TALHAO,
                                                    R.IDRACA, RC.DESCRICAO AS DESCRICAO_RACA, R.IDCATEGORIAANIMAL, CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                                    R.IDPRODUTO, P.DESCRICAO AS DESCRICAO_PRODUTO, R.CONSUMOSILAGEM, R.NUMEROANIMAIS, R.DATALEVANTAMENTO,
                                                    COALESCE(CONF.CONTROLELEITEIRO, 0) AS CONTROLELEITEIRO,
                                                    COALESCE(CONF.CONTROLECONSUMONECESSIDADE, 0) AS CONTROLECONSUMONECESSIDADE,
                                                    COALESCE((SELECT SUM(RL.NUMEROANIMAIS) FROM REBANHOLACTANTES RL WHERE RL.IDREBANHOLEITEIRO = R.IDREBANHOLEITEIRO), 0) AS PLANTEL_LACTANTES,
                                                    R.NUMEROANIMAIS - COALESCE((SELECT SUM(RL.NUMEROANIMAIS) FROM REBANHOLACTANTES RL WHERE RL.IDREBANHOLEITEIRO = R.IDREBANHOLEITEIRO), 0) AS PLANTEL_ANIMAIS
                                               FROM REBANHOLEITEIRO R
                                               LEFT JOIN TALHAOFISICO TF ON TF.IDTALHAOFISICO = R.IDTALHAOFISICO
                                               LEFT JOIN RACA RC ON RC.IDRACA = R.IDRACA
                                               LEFT JOIN CATEGORIAANIMAL CA ON CA.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL
                                               LEFT JOIN PRODUTO P ON P.IDPRODUTO = R.IDPRODUTO
                                               LEFT JOIN CONFREBANHOLEITEIRO CONF ON CONF.IDCATEGORIAANIMAL = R.IDCATEGORIAANIMAL ";

        public RebanhoLeiteiro GetPorID(long IDRebanhoLeiteiro)
        {
            return Select<RebanhoLeiteiro>(SQL_REBANHO + " WHERE R.IDREBANHOLEITEIRO = ?", new object[] { IDRebanhoLeiteiro })?.FirstOrDefault();
        }

        /// <summary>
        /// " AND R.IDCATEGORIAANIMAL IN (?, ...)" for a comma-separated list of category ids (quotes
        /// around each id allowed); empty when the list is empty.
        /// </summary>
        private static string FiltroCategorias(string categoriaAnimal, List<object> parametros)
        {
            if (string.IsNullOrEmpty(categoriaAnimal))
                return "";
            var ids = categoriaAnimal.Split(',').Select(c => c.Trim().Trim('\'')).Where(c => c.Length > 0).ToList();
            if (ids.Count == 0)
                return "";
            foreach (string id in ids)
            {
                parametros.Add(long.TryParse(id, out long valor) ? (object)valor : id);
            }
            return " AND R.IDCATEGORIAANIMAL IN (" + string.Join(", ", ids.Select(i => "?")) + ") ";
        }

        private string SqlPorVistoria(long IDVistoriaRebanhoLeiteiro, string categoriaAnimal, List<object> parametros)
        {
            parametros.Add(IDVistoriaRebanhoLeiteiro);
            return SQL_REBANHO + " WHERE R.IDVISTORIAREBANHOLEITEIRO = ? " + FiltroCategorias(categoriaAnimal, parametros) + " ORDER BY CA.DESCRICAO, RC.DESCRICAO";
        }

        public List<RebanhoLeiteiro> SelectPorIDVistoriaRebanhoLeiteiro(long IDVistoriaRebanhoLeiteiro, string categoriaAnimal)
        {
            var parametros = new List<object>();
            return Select<RebanhoLeiteiro>(SqlPorVistoria(IDVistoriaRebanhoLeiteiro, categoriaAnimal, parametros), parametros.ToArray()) ?? new List<RebanhoLeiteiro>();
        }

        public async Task<List<RebanhoLeiteiro>> SelectPorIDVistoriaRebanhoLeiteiroAsync(long IDVistoriaRebanhoLeiteiro, string categoriaAnimal)
        {
            var parametros = new List<object>();
            return await SelectAsync<RebanhoLeiteiro>(SqlPorVistoria(IDVistoriaRebanhoLeiteiro, categoriaAnimal, parametros), parametros.ToArray()) ?? new List<RebanhoLeiteiro>();
        }

        /// <summary>
        /// The inspection's groups whose category belongs to the animal type.
        /// </summary>
        private const string SQL_PLANTEL = SQL_REBANHO + " WHERE R.IDVISTORIAREBANHOLEITEIRO = ? AND CA.IDTIPOANIMAL = ? ORDER BY CA.DESCRICAO, RC.DESCRICAO";

        public List<RebanhoLeiteiro> GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimal(long IDVistoriaRebanhoLeiteiro, long IDTipoAnimal)
        {
            return Select<RebanhoLeiteiro>(SQL_PLANTEL, new object[] { IDVistoriaRebanhoLeiteiro, IDTipoAnimal }) ?? new List<RebanhoLeiteiro>();
        }

        public async Task<List<RebanhoLeiteiro>> GetPlantelPorVistoriaRebanhoLeiteiroETipoAnimalAsync(long IDVistoriaRebanhoLeiteiro, long IDTipoAnimal)
        {
            return await SelectAsync<RebanhoLeiteiro>(SQL_PLANTEL, new object[] { IDVistoriaRebanhoLeiteiro, IDTipoAnimal }) ?? new List<RebanhoLeiteiro>();
        }

        /// <summary>
        /// The herd groups surveyed on the property link (through its inspections), with the
        /// animal type of their category and their potential, the latest survey first.
        /// </summary>
        private string SqlGruposDoVinculo(long? IDTipoAnimal, List<object> parametros, long IDVinculoImobiliario)
        {
            parametros.Add(IDVinculoImobiliario);
            string sql = SQL_REBANHO.Replace(" FROM REBANHOLEITEIRO R", @", CA.IDTIPOANIMAL AS IDTIPOANIMAL,
                                                    COALESCE(RLP.POTENCIAL, 0) AS POTENCIAL, COALESCE(RLP.POTENCIALTOTAL, 0) AS POTENCIALTOTAL
                                               FROM REBANHOLEITEIRO R")
                       + @" INNER JOIN VISTORIAREBANHOLEITEIRO V ON V.IDVISTORIAREBANHOLEITEIRO = R.IDVISTORIAREBANHOLEITEIRO
                            LEFT JOIN REBANHOLEITEIROPOTENCIAL RLP ON RLP.IDREBANHOLEITEIRO = R.IDREBANHOLEITEIRO
                           WHERE V.IDVINCULOIMOBILIARIO = ? ";
            if (IDTipoAnimal != null)
            {
                sql += " AND CA.IDTIPOANIMAL = ? ";
                parametros.Add(IDTipoAnimal.Value);
            }
            return sql + " ORDER BY R.DATALEVANTAMENTO DESC, R.IDREBANHOLEITEIRO DESC";
        }

        public RebanhoLeiteiro GetRebanhoLeiteiroUltimoLevantamento(long IDVinculoImobiliario)
        {
            var parametros = new List<object>();
            return Select<RebanhoLeiteiro>(SqlGruposDoVinculo(null, parametros, IDVinculoImobiliario), parametros.ToArray())?.FirstOrDefault();
        }

        public RebanhoLeiteiro GetRebanhoLeiteiroUltimoLevantamentoPorIDTipoAnimal(long IDVinculoImobiliario, long IDTipoAnimal)
        {
            var parametros = new List<object>();
            return Select<RebanhoLeiteiro>(SqlGruposDoVinculo(IDTipoAnimal, parametros, IDVinculoImobiliario), parametros.ToArray())?.FirstOrDefault();
        }

        public List<RebanhoLeiteiro> GetRebanhoPotencialTipoAnimalUltimoRegistro(long IDVinculoImobiliario)
        {
            var parametros = new List<object>();
            return Select<RebanhoLeiteiro>(SqlGruposDoVinculo(null, parametros, IDVinculoImobiliario), parametros.ToArray()) ?? new List<RebanhoLeiteiro>();
        }

        public List<RebanhoLeiteiro> GetRebanhoPotencialTipoAnimalUltimoRegistroPorIDTipoAnimal(long IDVinculoImobiliario, long IDTipoAnimal)
        {
            var parametros = new List<object>();
            return Select<RebanhoLeiteiro>(SqlGruposDoVinculo(IDTipoAnimal, parametros, IDVinculoImobiliario), parametros.ToArray()) ?? new List<RebanhoLeiteiro>();
        }

        /// <summary>
        /// The groups of the inspection with this breed and category.
        /// </summary>
        public List<RebanhoLeiteiro> GetPorRacaECategoria(long IDRaca, long IDCategoriaAnimal, long IDVistoriaRebanhoLeiteiro)
        {
            return Select<RebanhoLeiteiro>(SQL_REBANHO + " WHERE R.IDRACA = ? AND R.IDCATEGORIAANIMAL = ? AND R.IDVISTORIAREBANHOLEITEIRO = ?",
                                           new object[] { IDRaca, IDCategoriaAnimal, IDVistoriaRebanhoLeiteiro }) ?? new List<RebanhoLeiteiro>();
        }

        /// <summary>
        /// Inserts the group when no row has its id yet (taking a new id when it has none) and
        /// updates it otherwise.
        /// </summary>
        public bool Salvar(RebanhoLeiteiro rebanho)
        {
            bool inserir = rebanho.IDRebanhoLeiteiro <= 0
                        || ExecuteScalar<int>("SELECT COUNT(*) FROM REBANHOLEITEIRO WHERE IDREBANHOLEITEIRO = ?", new object[] { rebanho.IDRebanhoLeiteiro }) == 0;
            object[] valores =
            {
                rebanho.IDVistoriaRebanhoLeiteiro, rebanho.IDTalhaoFisico, rebanho.IDRaca, rebanho.IDCategoriaAnimal, rebanho.IDProduto,
                rebanho.consumoSilagem, rebanho.NumeroAnimais, rebanho.DataLevantamento
            };
            const string colunas = "IDVISTORIAREBANHOLEITEIRO, IDTALHAOFISICO, IDRACA, IDCATEGORIAANIMAL, IDPRODUTO, CONSUMOSILAGEM, NUMEROANIMAIS, DATALEVANTAMENTO";

            if (inserir)
            {
                if (rebanho.IDRebanhoLeiteiro <= 0)
                {
                    rebanho.IDRebanhoLeiteiro = DralaTra.getInstance().getNextID("REBANHOLEITEIRO");
                }
                return Insert("INSERT INTO REBANHOLEITEIRO (IDREBANHOLEITEIRO, " + colunas + ") VALUES (?, " + string.Join(", ", valores.Select(v => "?")) + ")",
                              new object[] { rebanho.IDRebanhoLeiteiro }.Concat(valores).ToArray()) == 1;
            }

            return Execute("UPDATE REBANHOLEITEIRO SET " + string.Join(", ", colunas.Split(',').Select(c => c.Trim() + " = ?")) + " WHERE IDREBANHOLEITEIRO = ?",
                           valores.Concat(new object[] { rebanho.IDRebanhoLeiteiro }).ToArray()) == 1;
        }

        /// <summary>
        /// Deletes the group with its lactating rows, all or none.
        /// </summary>
        public bool Excluir(long IDRebanhoLeiteiro)
        {
            BeginTransaction();
            try
            {
                Execute("DELETE FROM REBANHOLACTANTES WHERE IDREBANHOLEITEIRO = ?", IDRebanhoLeiteiro);
                if (Delete("REBANHOLEITEIRO", IDRebanhoLeiteiro) != 1)
                {
                    Rollback();
                    return false;
                }
                Commit();
                return true;
            }
            catch (Exception ex)
            {
                Rollback();
                DCUtils.EnviaInsights(ex, "Excluir(long IDRebanhoLeiteiro)", null, null);
                return false;
            }
        }

        /// <summary>
        /// The herd's daily milk: lactating animals times litres a day, over the inspection's
        /// groups (of the given categories, when a list is given).
        /// </summary>
        public decimal findProducaoLeiteRebanho(long IDVistoriaRebanhoLeiteiro, string categoriaAnimal = "")
        {
            var parametros = new List<object> { IDVistoriaRebanhoLeiteiro };
            string sql = @"SELECT COALESCE(SUM(RL.NUMEROANIMAIS * RL.LITROSLEITEDIA), 0)
                             FROM REBANHOLACTANTES RL
                            INNER JOIN REBANHOLEITEIRO R ON R.IDREBANHOLEITEIRO = RL.IDREBANHOLEITEIRO
                            WHERE R.IDVISTORIAREBANHOLEITEIRO = ? " + FiltroCategorias(categoriaAnimal, parametros);
            return ExecuteScalar<decimal>(sql, parametros.ToArray());
        }

        /// <summary>
        /// The pasture productivity band of the herd in the year: the year's milk (daily milk ×
        /// 365) over the area of the inspection's pastures running in that year, matched to the
        /// band with the smallest limit at or above it. Null without pasture area or above every
        /// band.
        /// </summary>
        public IndiceProdutPastagem findIndProdutPastagemRebanho(long IDParceiro, long IDVistoriaRebanhoLeiteiro, int ano)
        {
            decimal area = ExecuteScalar<decimal>(@"SELECT COALESCE(SUM(PP.AREA), 0)
                                                      FROM PASTAGEMPRODUTO PP
                                                     INNER JOIN VISTORIAREBANHOLEITEIRO V ON V.IDVISTORIAREBANHOLEITEIRO = PP.IDVISTORIAREBANHOLEITEIRO
                                                     INNER JOIN ATENDIMENTO A ON A.IDATENDIMENTO = V.IDATENDIMENTO
                                                     WHERE PP.IDVISTORIAREBANHOLEITEIRO = ? AND A.IDPARCEIRO = ?
                                                       AND (PP.DATAPLANTIO IS NULL OR CAST(STRFTIME('%Y', PP.DATAPLANTIO) AS INTEGER) <= ?)
                                                       AND (PP.DATATERMINO IS NULL OR CAST(STRFTIME('%Y', PP.DATATERMINO) AS INTEGER) >= ?)",
                                                  new object[] { IDVistoriaRebanhoLeiteiro, IDParceiro, ano, ano });
            if (area <= 0)
                return null;

            decimal produtividade = findProducaoLeiteRebanho(IDVistoriaRebanhoLeiteiro) * 365 / area;
            return Select<IndiceProdutPastagem>(@"SELECT IDINDICEPRODUTPASTAGEM, CODIGO, DESCRICAO, VALORMAXIMO
                                                    FROM INDICEPRODUTPASTAGEM
                                                   WHERE VALORMAXIMO >= ?
                                                   ORDER BY VALORMAXIMO
                                                   LIMIT 1", new object[] { produtividade })?.FirstOrDefault();
        }
            /// <summary>
        /// The herd make-up of an inspection against the ideal one, for the categories of the
        /// animal type that have a herd setting (CONFREBANHOLEITEIRO): animals, animal units
        /// (animals times the category's consumption percentage), current and ideal share of the
        /// type's animals, the ideal number of animals and the differences; a last row TOTAL sums
        /// the categories.
        /// </summary>
        public List<PlantelIdeal> GetPlantelIdealPorVistoriaRebanhoLeiteiroETipoAnimal(long IDVistoriaRebanhoLeiteiro, long IDTipoAnimal)
        {
            List<PlantelIdeal> plantel = Select<PlantelIdeal>(@"SELECT ? AS IDVISTORIAREBANHOLEITEIRO,
                                                                       CA.IDTIPOANIMAL AS IDTIPOANIMAL,
                                                                       CA.DESCRICAO AS DESCRICAO_CATEGORIAANIMAL,
                                                                       MAX(CRL.PERCENTUALIDEALANIMAIS) AS PERCENTUALIDEAL,
                                                                       COALESCE(SUM(RL.NUMEROANIMAIS), 0) AS NUMEROANIMAIS,
                                                                       MAX(CRL.PERCENTUALCONSUMOUA) AS PERCENTUALCONSUMOUA,
                                                                       COALESCE(SUM(RL.NUMEROANIMAIS * CRL.PERCENTUALCONSUMOUA / 100), 0) AS UNIDADEANIMAL
                                                                  FROM CATEGORIAANIMAL CA
                                                                 INNER JOIN CONFREBANHOLEITEIRO CRL ON CRL.IDCATEGORIAANIMAL = CA.IDCATEGORIAANIMAL
                                                                  LEFT JOIN REBANHOLEITEIRO RL ON RL.IDCATEGORIAANIMAL = CA.IDCATEGORIAANIMAL
                                                                                              AND RL.IDVISTORIAREBANHOLEITEIRO = ?
                                                                 WHERE CA.IDTIPOANIMAL = ?
                                                                 GROUP BY CA.IDCATEGORIAANIMAL, CA.IDTIPOANIMAL, CA.DESCRICAO
                                                                 ORDER BY CA.DESCRICAO",
                                                              new object[] { IDVistoriaRebanhoLeiteiro, IDVistoriaRebanhoLeiteiro, IDTipoAnimal }) ?? new List<PlantelIdeal>();
            if (plantel.Count == 0)
                return plantel;

            decimal totalAnimais = plantel.Sum(p => p.NumeroAnimais ?? 0);
            foreach (PlantelIdeal p in plantel)
            {
                p.PercentualAtual = totalAnimais > 0 ? (p.NumeroAnimais ?? 0) * 100 / totalAnimais : 0;
                p.NumeroAnimaisIdeal = Math.Round(totalAnimais * (p.PercentualIdeal ?? 0) / 100, 0);
                p.NumeroAnimaisDiferenca = (p.NumeroAnimais ?? 0) - p.NumeroAnimaisIdeal;
                p.PercentualDiferenca = p.PercentualAtual - (p.PercentualIdeal ?? 0);
            }
            plantel.Add(new PlantelIdeal
            {
                IDVistoriaRebanhoLeiteiro = IDVistoriaRebanhoLeiteiro,
                IDTipoAnimal = IDTipoAnimal,
                Descricao_CategoriaAnimal = "TOTAL",
                NumeroAnimais = totalAnimais,
                UnidadeAnimal = plantel.Sum(p => p.UnidadeAnimal ?? 0),
                PercentualAtual = totalAnimais > 0 ? 100 : 0,
                PercentualIdeal = plantel.Sum(p => p.PercentualIdeal ?? 0),
                NumeroAnimaisIdeal = plantel.Sum(p => p.NumeroAnimaisIdeal ?? 0),
                NumeroAnimaisDiferenca = plantel.Sum(p => p.NumeroAnimaisDiferenca ?? 0),
                PercentualDiferenca = (totalAnimais > 0 ? 100 : 0) - plantel.Sum(p => p.PercentualIdeal ?? 0)
            });
            return plantel;
        }
    }
}
