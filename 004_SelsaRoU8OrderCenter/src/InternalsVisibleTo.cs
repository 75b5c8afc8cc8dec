using System.Runtime.CompilerServices;

// 内部类DealExcel由测试项目调用
[assembly: InternalsVisibleTo("OrderCenter.Tests")]
