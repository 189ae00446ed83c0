/*
 * Holds stored key/value settings per user, the key texts used to read sales-order report
 * settings, and stored logo images.
 */
using SQLite;

namespace com.pelnedex.crm.domain.configuracao {
    public class Configuracao {
        [Column("IDCONFIGURACAO")]
        public long idConfiguracao { get; set; }
        [Column("CHAVE")]
        public string chave { get; set; }
        [Column("VALOR")]
        public string valor { get; set; }
        [Column("IDUSUARIO")]
        public long idUsuario { get; set; }
    }

    /// <summary>
    /// Groups the setting key texts with four report values. Only Titulo, Subtitulo,
    /// CondicoesGeraisDeVenda and Modelo have a matching property; the other keys have none here.
    /// </summary>
    public class ConfiguracaoRelatorioPedidoDeVenda {

        /// <summary>
        /// These are static fields, not const or readonly, so any code can reassign them at run
        /// time, and every reader then sees the new value.
        /// </summary>
        public static string CHAVE_TITULO = "PEDIDODEVENDA_TITULO";
        public static string CHAVE_SUBTITULO = "PEDIDODEVENDA_SUBTITULO";
        public static string CHAVE_CONDICOESGERAISDEVENDA = "PEDIDODEVENDA_CONDICOESGERAISDEVENDA";
        public static string CHAVE_MODELO = "PEDIDODEVENDA_MODELO";
        /// <summary>
        /// Some keys start with PEDIDOVENDA_ and others with PEDIDODEVENDA_, so look settings up
        /// through these fields rather than through retyped text.
        /// </summary>
        public static string CHAVE_EXIBIRVENCIMENTOS = "PEDIDOVENDA_EXIBIRVENCIMENTOS";
        public static string CHAVE_EXIBIROBSERVACOES = "PEDIDOVENDA_EXIBIROBSERVACOES";
        public static string CHAVE_EXIBIRCONDICOESGERAISCLASSEPRODUTO = "PEDIDOVENDA_EXIBIRCONDICOESGERAISCLASSEPRODUTO";

        public static string CHAVE_BARTER_TITULO = "PEDIDODEVENDABARTER_TITULO";
        public static string CHAVE_BARTER_CONDICOESGERAISDEVENDA = "PEDIDODEVENDABARTER_CONDICOESGERAISDEVENDA";
        public static string PEDIDODEVENDABARTER_IDCONDICOESGERAISPORITEM = "PEDIDODEVENDABARTER_IDCONDICOESGERAISPORITEM";

        /// <summary>
        /// Typed as object, so these properties accept any value and callers must cast when reading
        /// them.
        /// </summary>
        public object Titulo { get; set; }
        public object Subtitulo { get; set; }
        public object CondicoesGeraisDeVenda { get; set; }
        public object Modelo { get; set; }
    }

    public class ConfiguracaoLogo {
        [Column("IDCONFIGURACOES_LOGO")]
        public long idConfiguracaoLogo { get; set; }
        [Column("NOME")]
        public string nome { get; set; }
        /// <summary>
        /// Raw bytes; this class records no format for them.
        /// </summary>
        [Column("LOGO")]
        public byte[] logo { get; set; }
    }

}
