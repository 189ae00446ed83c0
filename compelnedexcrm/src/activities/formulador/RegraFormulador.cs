using System.Collections.Generic;
using System.Linq;
using CRM.Entidades.entidades;

namespace com.pelnedex.crm.activities.formulador
{
    /// <summary>
    /// The fertilizer formulator's choices, shared by its screens: city, producer and site, the
    /// product lines, packages, distribution centres and raw materials offered (each ticked with
    /// Checked), the N-P-K asked for, and whether freight is charged (CIF) and the use is not
    /// agricultural.
    /// </summary>
    public static class RegraFormulador
    {
        public static Cidade CidadeSelecionada { get; set; }

        public static Parceiro ParceiroSelecionado { get; set; }

        public static Local LocalSelecionado { get; set; }

        public static List<LinhaProduto> LinhasProduto { get; set; }

        public static List<Embalagem> Embalagens { get; set; }

        public static List<Filial> Filiais { get; set; }

        public static List<MateriaPrima> Produtos { get; set; }

        public static NutrientesFormulador Nutrientes { get; set; } = new NutrientesFormulador();

        /// <summary>
        /// The nutrients asked for with their quantities, as GetOrdem gave them for the run.
        /// </summary>
        public static List<OrdemResultado> ordemNutrientes { get; set; } = new List<OrdemResultado>();

        public static bool CalculaFrete { get; set; }

        public static bool NaoAgricola { get; set; }

        /// <summary>
        /// The ticked product line (the first, when more than one is ticked).
        /// </summary>
        public static LinhaProduto LinhaProdutoSelecionada
        {
            get { return LinhasProduto?.FirstOrDefault(l => l.Checked); }
        }

        /// <summary>
        /// Clears every choice, so the next formulation starts empty.
        /// </summary>
        public static void IniciaNovoFormulador()
        {
            CidadeSelecionada = null;
            ParceiroSelecionado = null;
            LocalSelecionado = null;
            LinhasProduto = null;
            Embalagens = null;
            Filiais = null;
            Produtos = null;
            Nutrientes = new NutrientesFormulador();
            ordemNutrientes = new List<OrdemResultado>();
            CalculaFrete = false;
            NaoAgricola = false;
        }
    }

    /// <summary>
    /// N, P (PCNA, phosphate soluble in neutral ammonium citrate) and K percentages asked for.
    /// </summary>
    public class NutrientesFormulador
    {
        private List<OrdemResultado> ordem;

        public double N { get; set; }

        public double PCNA { get; set; }

        public double K { get; set; }

        /// <summary>
        /// Forgets the order worked out before, so GetOrdem reads the current values.
        /// </summary>
        public void ResetOrdem()
        {
            ordem = null;
        }

        /// <summary>
        /// The nutrients asked for (quantity above zero) in N, PCNA, K order, each with its
        /// percentage; e.g. 10-20-0 gives N 10 and PCNA 20.
        /// </summary>
        public List<OrdemResultado> GetOrdem()
        {
            if (ordem == null)
            {
                ordem = new List<OrdemResultado>();
                if (N > 0) ordem.Add(new OrdemResultado { Nutriente = "N", Quantidade = (decimal)N });
                if (PCNA > 0) ordem.Add(new OrdemResultado { Nutriente = "PCNA", Quantidade = (decimal)PCNA });
                if (K > 0) ordem.Add(new OrdemResultado { Nutriente = "K", Quantidade = (decimal)K });
            }
            return ordem;
        }
    }
}
