// スタンドイン: ベンダーの定義ファイル（インストーラ）の代わりです。
// このマシンでは本物のインストーラを実行できないため、site.py がこの小さなプログラムを
// 定義ファイル名でビルドします。実行されると自分のファイル名と引数を
// <一時フォルダ>/NAVDefInstaller.log に１行追記して終了します。
using System;
using System.IO;
using System.Reflection;

class DefInstaller
{
    static void Main(string[] args)
    {
        string strRecord = Path.GetFileName(Assembly.GetExecutingAssembly().Location) + " " + String.Join(" ", args);
        File.AppendAllText(Path.Combine(Path.GetTempPath(), "NAVDefInstaller.log"), strRecord + Environment.NewLine);
    }
}
