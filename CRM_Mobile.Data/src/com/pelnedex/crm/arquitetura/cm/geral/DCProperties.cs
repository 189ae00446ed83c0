/*
 * Gives the app its configuration values from two sources: the CONEXAO value is read from the
 * properties.xml file on each call, while the other getters read a PropertiesTag record fetched
 * from the architecture repository for the current database id and cached on the instance. The
 * record is loaded on first access and kept until ClearPropertiesTag drops it, after which the
 * next getter reloads it using whatever id MobileContext reports then. When the repository yields
 * no record, each getter falls back to its own default: null for most, fixed ports for the
 * new-sync ports, false for the flags.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using com.pelnedex.crm.arquitetura.repository.arquitetura;
using com.pelnedex.crm.contracts.arquitetura;
using com.pelnedex.crm.domain.propertiestag;

namespace com.pelnedex.crm.arquitetura.cm.geral
{
    public class DCProperties
    {
        /// <summary>
        /// Shared instance created lazily by getInstance; the implicit constructor is public, so
        /// other instances with their own caches can also exist.
        /// </summary>
        private static DCProperties me;

        private IArquiteturaRepository arqDao = ArquiteturaRepository.Instance;

        private string _properties = "properties.xml";

        private PropertiesTag _listProperties;

        /// <summary>
        /// Loads only while the field is null, so a null result from the repository is not cached
        /// and is retried on every access. The setter discards its value.
        /// </summary>
        private PropertiesTag listProperties
        {
            get
            {
                if (_listProperties == null)
                    _listProperties = arqDao.findPropertiesTag(DBID);
                return _listProperties;
            }
            set { }
        }

        /// <summary>
        /// Read at each load, so a reload after ClearPropertiesTag follows a change of database id.
        /// </summary>
        private decimal DBID => MobileContext.Instance.getDbid();

        public void ClearPropertiesTag()
        {
            // Goes through the empty setter and changes nothing; the field reset below is what
            // forces the next access to reload.
            listProperties = null;
            _listProperties = null;
        }

        public static DCProperties getInstance()
        {
            if (me == null)
                me = new DCProperties();
            return me;
        }

        public string getConexao()
        {
            return getXmlValue("CONEXAO");
        }

        /// <summary>
        /// Parses the whole file on every call and returns the trimmed text of the first element
        /// with this name anywhere in the document, or an empty string when there is none; a
        /// missing or malformed file makes XDocument.Load throw.
        /// </summary>
        private string getXmlValue(string tag)
        {
            var xmlDoc = loadXML(_properties);
            if (xmlDoc.Descendants(tag).Any())
            {
                return xmlDoc.Descendants(tag).First().Value.Trim();
            }

            return "";
        }

        // overloading 
        private XDocument loadXML(string path)
        {
            XDocument xmlDoc = null;
            return loadXML(xmlDoc, path);
        }

        // method overloading 
        private XDocument loadXML(XDocument xmlDoc, string path)
        {
            // Whatever document is passed in is replaced, so the result is the freshly loaded
            // file, with base URI and line info kept.
            xmlDoc = new XDocument();
            xmlDoc = XDocument.Load(path, LoadOptions.SetBaseUri | LoadOptions.SetLineInfo);
            return xmlDoc;
        }

        public string getHostInterno()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.hostSincInterno;
        }

        public string getHostNewSyncInterno()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.hostNewSincInterno;
        }

        public string getHostExterno()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.hostSincExterna;
        }

        public string getHostNewSyncExterno()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.hostNewSincExterna;
        }

        public string getHostType()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.tipoHost;
        }

        public string getSincDefault()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.sincDefault;
        }

        public string getPort()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.porta;
        }

        public string getPortHttpsNewSync()
        {
            // With no record, the new-sync ports default to 5001 for HTTPS and 5000 for HTTP
            // instead of null.
            if (listProperties == null)
                return "5001";
            return listProperties.portahttpsnewsync;
        }

        public string getPortHttpNewSync()
        {
            if (listProperties == null)
                return "5000";
            return listProperties.portahttpnewsync;
        }

        public bool getUtilizaProtoloSSLNewSync()
        {
            if (listProperties == null)
                return false;
            // False with no record; otherwise the stored flag goes through Convert.ToBoolean, so a
            // value it cannot convert throws rather than yielding false.
            return Convert.ToBoolean(listProperties.utilizaprodutossl);
        }


        public string getGpsPort()
        {
            if (listProperties == null)
            {
                return null;
            }

            return listProperties.portaGps;
        }

        public string getModulo()
        {
            if (listProperties == null)
            {
                return null;
            }

            // Two fallbacks differ here: no record gives null, while a record with no module gives
            // CM.
            return listProperties.modulo ?? "CM";
        }

        public bool getLocalizacaoAtiva()
        {
            if (listProperties == null)
            {
                return false;
            }

            return listProperties.localizacaoAtiva;
        }
    }
}
