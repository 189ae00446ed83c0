using System;

namespace CRM.Entidades.container
{
    public class ContainerMapaSolicitacaoImagemNDVI
    {
        public DateTime DataInicial { get; set; }
        public DateTime DataFinal { get; set; }
        public string Time => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:yyyy-MM-dd}/{1:yyyy-MM-dd}", DataInicial, DataFinal);
        public string BBOX { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public string Format { get; set; }
        public string Geometry { get; set; }
        public long? IDTALHAOFISICO { get; set; }
        public string PONTO { get; set; }
        public int? ORDEM { get; set; }
    }
}
