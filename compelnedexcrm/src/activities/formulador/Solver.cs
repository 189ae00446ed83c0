using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CRM.Entidades.entidades;
using CRM.Regras.regras;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// Works out, for each ticked distribution centre (RegraFormulador.Filiais), the cheapest ton
    /// of fertilizer mixed from the ticked raw materials (RegraFormulador.Produtos; all of them
    /// when none is ticked) that holds at least the N, PCNA and K percentages asked for
    /// (RegraFormulador.Nutrientes): a linear program, minimise the sum of price × kg, with the
    /// kilograms adding up to 1000 and each nutrient's kilograms (kg × percent / 100) at least
    /// percent asked × 10. The results stay in Resultados (one FormuladorSolver a centre with a
    /// feasible mix) and Detalhes, for the result screens.
    /// </summary>
    public class Solver
    {
        public const decimal KG_POR_TONELADA = 1000m;

        /// <summary>The last run's results, a centre each, in the centres' order.</summary>
        public static List<FormuladorSolver> Resultados { get; private set; } = new List<FormuladorSolver>();

        /// <summary>The last run's mix of each centre (by its Index): kg of each raw material and the nutrients obtained.</summary>
        public static Dictionary<int, DetalheFormula> Detalhes { get; private set; } = new Dictionary<int, DetalheFormula>();

        public class DetalheFormula
        {
            public List<ResultadoPorMateriaPrima> MateriasPrimas { get; set; } = new List<ResultadoPorMateriaPrima>();
            public List<ResultadoPorNutriente> Nutrientes { get; set; } = new List<ResultadoPorNutriente>();
        }

        public async Task Formular(Action<string, int> PassoExterno, Action<string> PassoInterno)
        {
            var filiais = (RegraFormulador.Filiais ?? new List<Filial>()).Where(f => f.Checked).ToList();
            var materias = (RegraFormulador.Produtos ?? new List<MateriaPrima>()).Where(m => m.Checked).ToList();
            if (materias.Count == 0)
                materias = (RegraFormulador.Produtos ?? new List<MateriaPrima>()).ToList();
            if (filiais.Count == 0)
                throw new Exception("Selecione ao menos um centro de distribuição.");
            if (materias.Count == 0)
                throw new Exception("Nenhuma matéria-prima disponível para a formulação.");

            var pedidos = RegraFormulador.Nutrientes.GetOrdem();
            var materiaPrimaBO = new MateriaPrimaBO();

            PassoExterno?.Invoke("Buscando preços das matérias-primas", materias.Count);
            var precos = new decimal[materias.Count];
            for (int i = 0; i < materias.Count; i++)
            {
                int indice = i;
                precos[i] = await Task.Run(() => materiaPrimaBO.GetPrecoVigente(materias[indice]));
                PassoInterno?.Invoke(null);
            }

            var resultados = new List<FormuladorSolver>();
            var detalhes = new Dictionary<int, DetalheFormula>();
            PassoExterno?.Invoke("Formulando", filiais.Count);
            for (int f = 0; f < filiais.Count; f++)
            {
                var quantidades = await Task.Run(() => MenorCusto(materias, precos, pedidos));
                PassoInterno?.Invoke(filiais[f].Descricao);
                if (quantidades == null)
                    continue;

                decimal custo = 0m;
                var detalhe = new DetalheFormula();
                for (int i = 0; i < materias.Count; i++)
                {
                    if (quantidades[i] <= 0.0005m)
                        continue;
                    custo += quantidades[i] * precos[i];
                    detalhe.MateriasPrimas.Add(new ResultadoPorMateriaPrima { MateriaPrima = materias[i].Descricao, Quantidade = quantidades[i] });
                }
                foreach (var pedido in pedidos)
                {
                    decimal obtido = Enumerable.Range(0, materias.Count).Sum(i => quantidades[i] * Teor(materias[i], pedido.Nutriente)) / KG_POR_TONELADA;
                    detalhe.Nutrientes.Add(new ResultadoPorNutriente { Nutriente = pedido.Nutriente, Requisitado = pedido.Quantidade, Formulado = obtido, Diferenca = obtido - pedido.Quantidade });
                }

                int index = resultados.Count;
                resultados.Add(new FormuladorSolver
                {
                    Filial = filiais[f],
                    Index = index,
                    Formulas = new List<Formulador_Formula>
                    {
                        new Formulador_Formula { Index = 0, IDFilial = filiais[f].IDFilial, Peso = KG_POR_TONELADA, Valor = custo, ValorTotal = custo, CustoTotal = custo, FreteDescontado = "0" }
                    }
                });
                detalhes[index] = detalhe;
            }

            if (resultados.Count == 0)
                throw new Exception("Não há mistura das matérias-primas selecionadas que atenda aos nutrientes informados.");
            Resultados = resultados;
            Detalhes = detalhes;
        }

        private static decimal Teor(MateriaPrima materia, string nutriente)
        {
            switch (nutriente)
            {
                case "N": return materia.N;
                case "PCNA": return materia.PCNA;
                case "K": return materia.K;
                default: return 0m;
            }
        }

        /// <summary>
        /// The kilograms of each raw material in the cheapest ton holding the nutrients asked for;
        /// null when no mix holds them. Two-phase simplex over: sum x = 1000; for each nutrient,
        /// sum x × percent / 100 - surplus = percent asked × 10; x, surplus, artificials ≥ 0.
        /// </summary>
        private static decimal[] MenorCusto(List<MateriaPrima> materias, decimal[] precos, List<OrdemResultado> pedidos)
        {
            int n = materias.Count, m = pedidos.Count + 1;
            int colunasFolga = pedidos.Count, colunasArtificiais = m;
            int total = n + colunasFolga + colunasArtificiais;
            var a = new double[m, total + 1];
            var basicas = new int[m];

            for (int j = 0; j < n; j++)
                a[0, j] = 1.0;
            a[0, total] = (double)KG_POR_TONELADA;
            for (int r = 0; r < pedidos.Count; r++)
            {
                for (int j = 0; j < n; j++)
                    a[r + 1, j] = (double)Teor(materias[j], pedidos[r].Nutriente) / 100.0;
                a[r + 1, n + r] = -1.0;
                a[r + 1, total] = (double)pedidos[r].Quantidade * 10.0;
            }
            for (int r = 0; r < m; r++)
            {
                a[r, n + colunasFolga + r] = 1.0;
                basicas[r] = n + colunasFolga + r;
            }

            // Phase 1: drive the artificials out.
            var custoFase1 = new double[total];
            for (int r = 0; r < m; r++)
                custoFase1[n + colunasFolga + r] = 1.0;
            if (!Simplex(a, basicas, custoFase1, total, total))
                return null;
            double inviabilidade = 0;
            for (int r = 0; r < m; r++)
                if (basicas[r] >= n + colunasFolga)
                    inviabilidade += a[r, total];
            if (inviabilidade > 1e-6)
                return null;

            // Phase 2: cheapest mix, artificial columns left out.
            var custoFase2 = new double[total];
            for (int j = 0; j < n; j++)
                custoFase2[j] = (double)precos[j];
            if (!Simplex(a, basicas, custoFase2, total, n + colunasFolga))
                return null;

            var x = new decimal[n];
            for (int r = 0; r < m; r++)
                if (basicas[r] < n)
                    x[basicas[r]] = (decimal)Math.Max(0, a[r, total]);
            return x;
        }

        /// <summary>
        /// Minimises custo over the tableau a (rhs in column total) from the basis given, entering
        /// only columns below colunasPermitidas; false when unbounded.
        /// </summary>
        private static bool Simplex(double[,] a, int[] basicas, double[] custo, int total, int colunasPermitidas)
        {
            int m = basicas.Length;
            for (int iteracao = 0; iteracao < 500; iteracao++)
            {
                int entra = -1;
                double melhor = -1e-9;
                for (int j = 0; j < colunasPermitidas; j++)
                {
                    double reduzido = custo[j];
                    for (int r = 0; r < m; r++)
                        reduzido -= custo[basicas[r]] * a[r, j];
                    if (reduzido < melhor)
                    {
                        melhor = reduzido;
                        entra = j;
                    }
                }
                if (entra < 0)
                    return true;

                int sai = -1;
                double razao = double.MaxValue;
                for (int r = 0; r < m; r++)
                {
                    if (a[r, entra] > 1e-9 && a[r, total] / a[r, entra] < razao)
                    {
                        razao = a[r, total] / a[r, entra];
                        sai = r;
                    }
                }
                if (sai < 0)
                    return false;

                double pivo = a[sai, entra];
                for (int j = 0; j <= total; j++)
                    a[sai, j] /= pivo;
                for (int r = 0; r < m; r++)
                {
                    if (r == sai || Math.Abs(a[r, entra]) < 1e-12)
                        continue;
                    double fator = a[r, entra];
                    for (int j = 0; j <= total; j++)
                        a[r, j] -= fator * a[sai, j];
                }
                basicas[sai] = entra;
            }
            return true;
        }
    }
}
