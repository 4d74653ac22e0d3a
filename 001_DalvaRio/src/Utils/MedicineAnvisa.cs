/*
 * Plain data holder of six settable string properties describing one medicine entry, with no
 * behavior of its own.
 */
namespace DalvaRio.Utils
{
    public class MedicineAnvisa
    {
        public string Produto_nome { get; set; }
        public string processo_numero { get; set; }
        public string Produto_numeroRegistro { get; set; }
        public string Apresentacoes_fabricante { get; set; }
        public string codigo_bula { get; set; }
        public string fabricante { get; set; }



    }
}
