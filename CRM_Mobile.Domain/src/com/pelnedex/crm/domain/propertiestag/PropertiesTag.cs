/*
 * Holds host, port and mode settings read from a SQLite row through Column attributes. Every value
 * is a string except localizacaoAtiva, so callers must parse ports and flags before using them as
 * numbers or booleans.
 */
using Newtonsoft.Json;
using SQLite;

namespace com.pelnedex.crm.domain.propertiestag
{
    public class PropertiesTag
    {
        [Column("TIPOHOST")]
        public string tipoHost { get; set; }

        [Column("HOSTSINCINTERNO")]
        public string hostSincInterno { get; set; }

        [Column("HOSTNEWSINCINTERNO")]
        public string hostNewSincInterno { get; set; }

        /// <summary>
        /// Property name ends in Externa while the column is HOSTSINCEXTERNO; the attribute, not
        /// the name, decides the mapping.
        /// </summary>
        [Column("HOSTSINCEXTERNO")]
        public string hostSincExterna { get; set; }

        [Column("HOSTNEWSINCEXTERNO")]
        public string hostNewSincExterna { get; set; }

        [Column("SINCDEFAULT")]
        public string sincDefault { get; set; }

        [Column("PORTA")]
        public string porta { get; set; }

        [Column("PORTAHTTPSNEWSYNC")]
        public string portahttpsnewsync { get; set; }

        [Column("PORTAHTTPNEWSYNC")]
        public string portahttpnewsync { get; set; }

        /// <summary>
        /// Filled from column UTILIZAPROTOCOLOSSL and kept as a string, so any check for SSL use
        /// compares text rather than reading a bool.
        /// </summary>
        [Column("UTILIZAPROTOCOLOSSL")]
        public string utilizaprodutossl { get; set; }

        [Column("PORTAGPS")]
        public string portaGps { get; set; }

        [Column("MODULO")]
        public string modulo { get; set; }

        [Column("LOCALIZACAOATIVA")]
        public bool localizacaoAtiva { get; set; }

        [Column("NOME")]

        public string nome { get; set; }
        [Column("PADRAO")]
        public string padrao { get; set; }
    }
}
