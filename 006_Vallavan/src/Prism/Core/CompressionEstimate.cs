/*
 * Predicts how large an archive of the selected items will be without building the whole archive.
 * Sample walks the expanded selection, counts files, folders and bytes, and keeps bytes from up to
 * eight non-empty files. Estimate compresses those bytes with the chosen format and scales the
 * ratio up to the full total. It then widens the result into a low–high range and adds a per-item
 * allowance.
 */
namespace Prism.Core;
public sealed record CompressionSample(long TotalBytes,int Files,int Folders,IReadOnlyList<byte[]>Samples,long SampledBytes);
public sealed record CompressionEstimate(long LowBytes,long HighBytes,long OriginalBytes,long SampledBytes){public string Summary=>$"Estimated archive: {FileItem.FormatSize(LowBytes)} – {FileItem.FormatSize(HighBytes)}\nOriginal: {FileItem.FormatSize(OriginalBytes)} · sampled {FileItem.FormatSize(SampledBytes)}\nApproximate range; actual size depends on all file contents.";}
public static class CompressionEstimator
{
 public const int MaximumSampleBytes=2*1024*1024;
 public static CompressionSample Sample(IReadOnlyCollection<string>sources,CancellationToken cancellation)
 {
  var expanded=FileOperations.ExpandSources(sources,cancellation);long total=0;int folders=0;
  // A fixed seed means the same listing order always picks the same files.
  var files=new List<(string Path,long Length)>();int seen=0;var random=new Random(0x2db);
  foreach(var source in expanded)
  {
   cancellation.ThrowIfCancellationRequested();
   if(source.IsDirectory){folders++;continue;}
   long length=new FileInfo(source.Path).Length;total=checked(total+length);seen++;
   if(length==0)continue;
   // This is reservoir sampling. Once eight files are kept, each later file replaces a random kept
   // one with a chance of 8 out of the number of files seen so far, and empty files are counted in
   // that number.
   if(files.Count<8)files.Add((source.Path,length));
   else {int slot=random.Next(seen);if(slot<files.Count)files[slot]=(source.Path,length);}
  }
  var samples=new List<byte[]>();long sampled=0;
  foreach(var file in files)
  {
   cancellation.ThrowIfCancellationRequested();PathSafety.RejectReparsePoints(file.Path);using var input=new FileStream(file.Path,FileMode.Open,FileAccess.Read,FileShare.ReadWrite|FileShare.Delete);
   // The two-megabyte budget is split evenly across the kept files, giving 262,144 bytes each when
   // eight are kept.
   int selectedBytes=(int)Math.Min(file.Length,MaximumSampleBytes/Math.Max(1,files.Count));
   var data=new byte[selectedBytes];int first=selectedBytes/2;
   input.ReadExactly(data.AsSpan(0,first));cancellation.ThrowIfCancellationRequested();
   // The first half of the sample comes from the start of the file and the rest from its end. For
   // a 1,000,000-byte file with a 262,144-byte sample, reading resumes at 868,928. A file smaller
   // than its share is read whole, because the position never falls below the half already read.
   input.Position=Math.Max(first,input.Length-(selectedBytes-first));input.ReadExactly(data.AsSpan(first));
   samples.Add(data);sampled+=data.Length;
  }
  return new(total,seen,folders,samples,sampled);
 }

 public static CompressionEstimate Estimate(CompressionSample sample,CreateFormat format,CancellationToken cancellation)
 {
  cancellation.ThrowIfCancellationRequested();
  if(ArchiveFormats.Choice(format).SingleFile&&(sample.Files!=1||sample.Folders!=0))throw new IOException("This format accepts one file. Choose a TAR or ZIP format for this selection.");
  // Each item gets an allowance of 1024 bytes for TAR or 256 otherwise, plus 1024. For example,
  // three files and one folder as TAR give 5,120, which yields a range from TotalBytes+2,560 to
  // TotalBytes+10,240.
  long fixedOverhead=((long)sample.Files+sample.Folders)*(format==CreateFormat.Tar?1024:256)+1024;
  // Formats that store data without compressing it, and selections where nothing was sampled, skip
  // the test compression.
  if(format is CreateFormat.Tar or CreateFormat.ZipStore||sample.SampledBytes==0)
  {
   return new(checked(sample.TotalBytes+fixedOverhead/2),checked(sample.TotalBytes+fixedOverhead*2),sample.TotalBytes,sample.SampledBytes);
  }
  using var compressed=new MemoryStream();
  using(var writer=ArchiveFormats.Writer(compressed,format))
  {
   int index=0;
   foreach(var bytes in sample.Samples)
   {
    cancellation.ThrowIfCancellationRequested();using var memory=new MemoryStream(bytes,false);using var limited=new ArchiveService.CancellableReadStream(memory,cancellation,true);
    writer.Write($"sample-{index++}.bin",limited,DateTime.Now);
   }
  }
  double ratio=(double)compressed.Length/sample.SampledBytes;
  double estimated=Math.Min(long.MaxValue/4.0,sample.TotalBytes*ratio);
  // For example, 10,000,000 bytes in total with a 0.4 ratio estimates 4,000,000. With two files
  // the allowance is 1,536, giving a low of 2,600,768 and a high of 5,403,072.
  return new(
   (long)Math.Max(fixedOverhead/2,estimated*0.65+fixedOverhead/2),
   (long)Math.Min((double)long.MaxValue,estimated*1.35+fixedOverhead*2),
   sample.TotalBytes,
   sample.SampledBytes);
 }
}
