// Namespaces of the server's JSON data that the code imports but takes no type from.

namespace jData.skins
{
}

namespace jData.security
{
}

namespace jData.audiostream
{
}

namespace jData.user
{
}

namespace jData.resp
{
}

namespace jData.resp.podcast
{
}

namespace jData.activation.req.resp
{
}

namespace jData.broadcast.podcast.req.resp
{
}

namespace jData.Music.Download
{
}

namespace jData.Music.Download.Entities
{
}

namespace jDataDownloadErrorMessages
{
}
