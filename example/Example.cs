// The COM client's part: creates KNmPares (a COM client would use the ProgId KNmParesBD.KNmPares),
// points it at the application server and logs in.
// Usage: Example.exe <host> <port> <user> <password>
using System;
using KNmParesBD;
namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var pares = new KNmPares();
            pares.Set_Appserver(args[0], args[1]);
            object dataOut;
            string txtError;
            int resultado = pares.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out txtError);
            var datos = dataOut as object[];
            Console.WriteLine("ProgramLogin: " + resultado + " [" + (datos == null ? "" : string.Join(", ", datos)) + "] " + txtError);
            if (resultado == 0)
                Console.WriteLine("BuscarFechaServidor: " + pares.BuscarFechaServidor());
            pares.Dispose();
        }
    }
}
