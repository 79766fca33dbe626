using System;

namespace NAVDefSetup
{
    /// <summary>
    ///  入力値に関する独自例外クラス
    /// </summary>
    public class InvalidException : System.Exception
    {
        //メッセージを指定するコンストラクタ
        public InvalidException(string message)
            : base(message){
        }
    }
}
