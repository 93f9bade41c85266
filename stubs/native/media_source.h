/*
 * Part of the stand-ins valderen_wrapper.c (with kjuni_wrapper.c) and valderen_uniplayer.c,
 * included by them, not built on its own: reads their source (a recording, a file or a URL) with
 * FFmpeg's libraries. frame_at decodes the frame shown at a position and may write it as an
 * image; copy_video copies the video between two positions into a file. Positions are in
 * milliseconds from the source's start; failures are FFmpeg error codes.
 */
#include <errno.h>
#include <libavcodec/avcodec.h>
#include <libavformat/avformat.h>
#include <libswscale/swscale.h>

#define RECORD_ERROR (-420)     /* the player's own recording error (TalraLio's ErrorCodeC) */

static const AVRational MS = { 1, 1000 };

/* Opens the source; returns its video stream's index or an FFmpeg error. */
static int open_source(const char *url, AVFormatContext **fmt)
{
    int ret;
    *fmt = NULL;
    if ((ret = avformat_open_input(fmt, url, NULL, NULL)) < 0) return ret;
    if ((ret = avformat_find_stream_info(*fmt, NULL)) >= 0 &&
        (ret = av_find_best_stream(*fmt, AVMEDIA_TYPE_VIDEO, -1, -1, NULL, 0)) >= 0)
        return ret;
    avformat_close_input(fmt);
    return ret;
}

/* The stream's time of a position. */
static int64_t stream_time(const AVStream *st, long long ms)
{
    return av_rescale_q(ms, MS, st->time_base) + (st->start_time == AV_NOPTS_VALUE ? 0 : st->start_time);
}

/* Encodes the frame in the image format the file name's extension names (JPEG by default). */
static int write_image(const AVFrame *frame, const char *path)
{
    const AVCodec *codec = avcodec_find_encoder(av_guess_codec(av_guess_format("image2", NULL, NULL), NULL, path, NULL, AVMEDIA_TYPE_VIDEO));
    AVCodecContext *enc = codec ? avcodec_alloc_context3(codec) : NULL;
    AVFrame *pic = av_frame_alloc();
    AVPacket *pkt = av_packet_alloc();
    struct SwsContext *sws = NULL;
    FILE *file = NULL;
    int ret = AVERROR_ENCODER_NOT_FOUND;
    if (!enc) goto done;
    enc->width = pic->width = frame->width;
    enc->height = pic->height = frame->height;
    enc->pix_fmt = pic->format = codec->pix_fmts ? codec->pix_fmts[0] : AV_PIX_FMT_YUVJ420P;
    enc->time_base = (AVRational){ 1, 25 };
    if ((ret = avcodec_open2(enc, codec, NULL)) < 0 || (ret = av_frame_get_buffer(pic, 0)) < 0) goto done;
    sws = sws_getContext(frame->width, frame->height, frame->format, pic->width, pic->height, pic->format, SWS_BILINEAR, NULL, NULL, NULL);
    if (!sws) { ret = AVERROR(EINVAL); goto done; }
    sws_scale(sws, (const uint8_t *const *)frame->data, frame->linesize, 0, frame->height, pic->data, pic->linesize);
    if ((ret = avcodec_send_frame(enc, pic)) < 0 || (ret = avcodec_send_frame(enc, NULL)) < 0 ||
        (ret = avcodec_receive_packet(enc, pkt)) < 0) goto done;
    if (!(file = fopen(path, "wb"))) ret = AVERROR(errno);
    else if (fwrite(pkt->data, 1, pkt->size, file) != (size_t)pkt->size) ret = AVERROR(EIO);
done:
    if (file && fclose(file) && ret >= 0) ret = AVERROR(EIO);
    if (file && ret < 0) remove(path);
    sws_freeContext(sws);
    av_packet_free(&pkt);
    av_frame_free(&pic);
    avcodec_free_context(&enc);
    return ret < 0 ? ret : 0;
}

/* Decodes the frame shown at ms (the last one when the source ends sooner); writes it to image
 * when one is named. */
static int frame_at(const char *url, long long ms, const char *image)
{
    AVFormatContext *fmt;
    AVCodecContext *dec = NULL;
    AVPacket *pkt = av_packet_alloc();
    AVFrame *frame = av_frame_alloc(), *shown = av_frame_alloc();
    int got = 0, end = 0, ret, idx = ret = open_source(url, &fmt);
    if (idx < 0) goto done;
    AVStream *st = fmt->streams[idx];
    const AVCodec *codec = avcodec_find_decoder(st->codecpar->codec_id);
    ret = AVERROR_DECODER_NOT_FOUND;
    if (!codec || !(dec = avcodec_alloc_context3(codec)) ||
        (ret = avcodec_parameters_to_context(dec, st->codecpar)) < 0 || (ret = avcodec_open2(dec, codec, NULL)) < 0) goto done;
    int64_t at = stream_time(st, ms);
    av_seek_frame(fmt, idx, at, AVSEEK_FLAG_BACKWARD);
#define REACHED (got && (shown->best_effort_timestamp == AV_NOPTS_VALUE || shown->best_effort_timestamp >= at))
    while (!end && !REACHED) {
        if (av_read_frame(fmt, pkt) < 0) { end = 1; avcodec_send_packet(dec, NULL); }
        else if (pkt->stream_index == idx) avcodec_send_packet(dec, pkt);
        av_packet_unref(pkt);
        while (!REACHED && avcodec_receive_frame(dec, frame) >= 0) {
            av_frame_unref(shown);
            av_frame_move_ref(shown, frame);
            got = 1;
        }
    }
#undef REACHED
    ret = !got ? AVERROR_EOF : image ? write_image(shown, image) : 0;
done:
    avcodec_free_context(&dec);
    avformat_close_input(&fmt);
    av_frame_free(&frame);
    av_frame_free(&shown);
    av_packet_free(&pkt);
    return ret < 0 ? ret : 0;
}

/* Copies the source's video from the key frame at or before from_ms up to to_ms into path, in
 * the container its extension names. */
static int copy_video(const char *url, long long from_ms, long long to_ms, const char *path)
{
    AVFormatContext *in, *out = NULL;
    AVPacket *pkt = av_packet_alloc();
    int64_t first = AV_NOPTS_VALUE;
    int ret, idx = ret = open_source(url, &in);
    if (idx < 0) goto done;
    AVStream *ist = in->streams[idx], *ost;
    if ((ret = avformat_alloc_output_context2(&out, NULL, NULL, path)) < 0) goto done;
    ost = avformat_new_stream(out, NULL);
    if ((ret = avcodec_parameters_copy(ost->codecpar, ist->codecpar)) < 0) goto done;
    ost->codecpar->codec_tag = 0;
    ost->time_base = ist->time_base;
    if ((ret = avio_open(&out->pb, path, AVIO_FLAG_WRITE)) < 0 || (ret = avformat_write_header(out, NULL)) < 0) goto done;
    int64_t to = stream_time(ist, to_ms);
    av_seek_frame(in, idx, stream_time(ist, from_ms), AVSEEK_FLAG_BACKWARD);
    while (av_read_frame(in, pkt) >= 0) {
        int64_t t = pkt->dts != AV_NOPTS_VALUE ? pkt->dts : pkt->pts;
        if (pkt->stream_index != idx || (first == AV_NOPTS_VALUE && !(pkt->flags & AV_PKT_FLAG_KEY))) { av_packet_unref(pkt); continue; }
        if (first != AV_NOPTS_VALUE && t != AV_NOPTS_VALUE && t >= to) break;
        if (first == AV_NOPTS_VALUE) first = t == AV_NOPTS_VALUE ? 0 : t;
        if (pkt->pts != AV_NOPTS_VALUE) pkt->pts -= first;
        if (pkt->dts != AV_NOPTS_VALUE) pkt->dts -= first;
        pkt->stream_index = 0;
        pkt->pos = -1;
        av_packet_rescale_ts(pkt, ist->time_base, ost->time_base);
        if ((ret = av_interleaved_write_frame(out, pkt)) < 0) goto done;
    }
    ret = first == AV_NOPTS_VALUE ? AVERROR_EOF : av_write_trailer(out);
done:
    av_packet_free(&pkt);
    avformat_close_input(&in);
    if (out) {
        avio_closep(&out->pb);
        avformat_free_context(out);
        if (ret < 0) remove(path);
    }
    return ret < 0 ? ret : 0;
}
